/*
 * Code-behind for one dialog window; its constructor only loads the XAML layout, nothing more.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SoundDetection
{
    /// <summary>Its layout is SoundDetectionWindow.xaml.</summary>
    public partial class SoundDetectionWindow : Window
    {
        public SoundDetectionWindow()
        {
            InitializeComponent();
        }
    }
}
