using AudioSeparation.Desktop.Interfaces;
using AudioSeparation.Desktop.Properties;
using AudioSeparation.Desktop.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Globalization;
using System.Windows;

namespace AudioSeparation.Desktop
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // SettingService skips an empty code, so a first start takes the system's language.
            var locator = (ViewModelLocator)this.FindResource("Locator");
            var language = Settings.Default.Language;
            locator.SettingService.Language = string.IsNullOrEmpty(language) ? CultureInfo.CurrentUICulture.Name : language;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Stops the ffmpeg jobs still running.
            (SimpleIoc.Default.GetInstance<IMediaOperationService>() as IDisposable)?.Dispose();
            base.OnExit(e);
        }
    }
}
