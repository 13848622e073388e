/*
 * Code-behind for the log settings window, whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Debug
{
    /// <summary>Its layout is LogSettingsWindow.xaml.</summary>
    public partial class LogSettingsWindow : Window
    {
        public LogSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
