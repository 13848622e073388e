/*
 * Code-behind for one dialog window; the constructor only loads its XAML layout, no handlers.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.WaveID
{
    /// <summary>Its layout is NX1WaveIdOptionWindow.xaml.</summary>
    public partial class NX1WaveIdOptionWindow : Window
    {
        public NX1WaveIdOptionWindow()
        {
            InitializeComponent();
        }
    }
}
