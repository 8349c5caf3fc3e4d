using AudioSeparation.Desktop.Services;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AudioSeparation.Desktop.Views.Pages
{
    public partial class SettingPage : Page
    {
        public SettingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the address that a link carries in its Tag.
        /// </summary>
        private void Link_Click(object sender, RoutedEventArgs e)
        {
            ((SettingService)this.DataContext).Link((string)((Hyperlink)sender).Tag);
        }
    }
}
