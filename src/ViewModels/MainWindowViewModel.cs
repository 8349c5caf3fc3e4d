/*
 * Pages send (MessageType, string) messages on the default Messenger, and this view model opens
 * the main window's dialog with the message's type. It turns navigation button clicks into frame
 * navigation by page key. Both properties raise change notification, so controls bound to them
 * follow each change. The dialog stays open until the close command runs.
 */
using AudioSeparation.Desktop.Enums;
using AudioSeparation.Desktop.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace AudioSeparation.Desktop.ViewModels
{
    /// <summary>
    /// Drives the main window's navigation buttons and the dialog that pages open through
    /// (MessageType, string) messages.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private IFrameNavigationService _frameNavigationService;

        private bool _isDialogHostOpen;
        public bool IsDialogHostOpen
        {
            get => _isDialogHostOpen;
            set
            {
                _isDialogHostOpen = value;
                RaisePropertyChanged("IsDialogHostOpen");
            }
        }

        private MessageType _dialogHostMessageType;
        public MessageType DialogHostMessageType
        {
            get => _dialogHostMessageType;
            set
            {
                _dialogHostMessageType = value;
                RaisePropertyChanged("DialogHostMessageType");
            }
        }

        public RelayCommand CloseDialogHostButtonClickedCommand { get; private set; }
        public RelayCommand<string> NavigateButtonClickedCommand { get; private set; }

        public MainWindowViewModel(IFrameNavigationService frameNavigationService)
        {
            this._frameNavigationService = frameNavigationService;
            CloseDialogHostButtonClickedCommand = new RelayCommand(CloseDialogHostButtonClicked);
            NavigateButtonClickedCommand = new RelayCommand<string>(NavigateButtonClicked);
            // Registering in the constructor means a message sent before this view model exists
            // never reaches it.
            Messenger.Default.Register<(MessageType, string)>(this, OnMessageReceived);
        }

        private void OnMessageReceived((MessageType, string) msg)
        {
            // The type is set before the dialog opens, so the dialog already has the new type when
            // it shows.
            DialogHostMessageType = msg.Item1;
            IsDialogHostOpen = true;
        }

        private void CloseDialogHostButtonClicked()
        {
            IsDialogHostOpen = false;
        }

        private void NavigateButtonClicked(string pageKey)
        {
            // The key comes from the button's command parameter and must match a key given to
            // Configure.
            this._frameNavigationService.NavigateTo(pageKey);
        }
    }
}
