/*
 * Handles the index page's single command, which sends the frame to the audio extraction page.
 */
using AudioSeparation.Desktop.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace AudioSeparation.Desktop.ViewModels.PageViewModels
{
    public class IndexPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The key passed to NavigateTo must match one configured in ViewModelLocator's navigation
        /// service factory.
        /// </summary>
        private IFrameNavigationService _frameNavigationService;
        public RelayCommand IndexPageButtonClickedCommand { get; private set; }

        public IndexPageViewModel(IFrameNavigationService frameNavigationService)
        {
            this._frameNavigationService = frameNavigationService;
            IndexPageButtonClickedCommand = new RelayCommand(IndexPageButtonClicked);
        }

        private void IndexPageButtonClicked()
        {
            //跳转到`AudioExtractPage`页面
            this._frameNavigationService.NavigateTo("AudioExtractPage");

        }
    }
}
