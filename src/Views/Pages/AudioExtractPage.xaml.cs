/*
 * Page code-behind whose constructor only loads the page's XAML layout.
 */
using System.Windows.Controls;

namespace AudioSeparation.Desktop.Views.Pages
{
    public partial class AudioExtractPage : Page
    {
        public AudioExtractPage()
        {
            InitializeComponent();
        }
    }
}
