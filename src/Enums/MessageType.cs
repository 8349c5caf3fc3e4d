namespace AudioSeparation.Desktop.Enums
{
    /// <summary>
    /// The kinds of (MessageType, string) messages that pages send to MainWindowViewModel.
    /// </summary>
    public enum MessageType
    {
        ShowDialogHost,
        ErrorMessage,
        SuccessMessage
    }
}
