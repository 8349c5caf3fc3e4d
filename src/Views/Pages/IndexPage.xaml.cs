/*
 * Page code-behind; its constructor only loads the page's XAML markup.
 */
using System.Windows.Controls;

namespace AudioSeparation.Desktop.Views.Pages
{
    public partial class IndexPage : Page
    {
        public IndexPage()
        {
            InitializeComponent();
        }
    }
}
