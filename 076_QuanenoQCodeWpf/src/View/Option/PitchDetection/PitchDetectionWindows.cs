/*
 * Code-behind for one dialog window; its constructor only loads the XAML layout, nothing else.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.PitchDetection
{
    /// <summary>Its layout is PitchDetectionWindow.xaml.</summary>
    public partial class PitchDetectionWindow : Window
    {
        public PitchDetectionWindow()
        {
            InitializeComponent();
        }
    }
}
