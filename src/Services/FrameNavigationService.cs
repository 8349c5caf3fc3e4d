using AudioSeparation.Desktop.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AudioSeparation.Desktop.Services
{
    /// <summary>
    /// Moves the main window's frame, named MainFrame, to the page configured under a key.
    /// </summary>
    public class FrameNavigationService : IFrameNavigationService
    {
        private Dictionary<string, Uri> _pagesByKey = new Dictionary<string, Uri>();

        public void Configure(string key, Uri pageUri)
        {
            this._pagesByKey[key] = pageUri;
        }

        public void NavigateTo(string pageKey)
        {
            var frame = (Frame)Application.Current.MainWindow.FindName("MainFrame");
            frame.Source = this._pagesByKey[pageKey];
        }
    }
}
