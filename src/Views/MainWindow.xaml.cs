/*
 * Code-behind whose constructor only loads the main window's XAML layout.
 */
using System.Windows;

namespace AudioSeparation.Desktop.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
