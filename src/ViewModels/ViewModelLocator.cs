/*
 * Registers view models and services in SimpleIoc's default container and exposes them as
 * properties that XAML bindings resolve. View models get their constructor dependencies from the
 * same container, so one IMediaOperationService instance is shared by whichever view models ask
 * for it.
 */
using AudioSeparation.Desktop.Interfaces;
using AudioSeparation.Desktop.Services;
using AudioSeparation.Desktop.ViewModels.PageViewModels;
using GalaSoft.MvvmLight.Ioc;

namespace AudioSeparation.Desktop.ViewModels
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            SimpleIoc.Default.Register<MainWindowViewModel>();

            SimpleIoc.Default.Register<IndexPageViewModel>();

            SimpleIoc.Default.Register<AudioExtractPageViewModel>();

            // The true argument creates the service at registration instead of on first request.
            SimpleIoc.Default.Register<IMediaOperationService>(() =>
            {
                return new MediaOperationService();
            }, true);

            SimpleIoc.Default.Register<SettingService>();

            SimpleIoc.Default.Register<IFrameNavigationService>(() =>
            {
                var frameNavigationService = new FrameNavigationService();

                // Keys map to page XAML relative to the view; IndexPageViewModel navigates with
                // the AudioExtractPage key.
                frameNavigationService.Configure("IndexPage", new System.Uri("../Views/Pages/IndexPage.xaml", System.UriKind.Relative));
                frameNavigationService.Configure("AudioExtractPage", new System.Uri("../Views/Pages/AudioExtractPage.xaml", System.UriKind.Relative));
                frameNavigationService.Configure("SettingPage", new System.Uri("../Views/Pages/SettingPage.xaml", System.UriKind.Relative));

                return frameNavigationService;
            });

        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the locator. Just the three view models
        /// are unregistered, and the services stay in the container.
        /// </summary>
        ~ViewModelLocator()
        {
            SimpleIoc.Default.Unregister<MainWindowViewModel>();
            SimpleIoc.Default.Unregister<IndexPageViewModel>();
            SimpleIoc.Default.Unregister<AudioExtractPageViewModel>();
        }

        public MainWindowViewModel MainWindowViewModel => SimpleIoc.Default.GetInstance<MainWindowViewModel>();

        public IndexPageViewModel IndexPageViewModel => SimpleIoc.Default.GetInstance<IndexPageViewModel>();

        public AudioExtractPageViewModel AudioExtractPageViewModel => SimpleIoc.Default.GetInstance<AudioExtractPageViewModel>();
        
        public SettingService SettingService => SimpleIoc.Default.GetInstance<SettingService>();
    }
}
