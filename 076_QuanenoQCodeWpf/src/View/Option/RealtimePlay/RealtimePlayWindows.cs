/*
 * Code-behind for one dialog window; the constructor just loads its XAML layout and adds no
 * handlers.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RealtimePlay
{
    /// <summary>Its layout is NX1RealtimePlayWindow.xaml.</summary>
    public partial class NX1RealtimePlayWindow : Window
    {
        public NX1RealtimePlayWindow()
        {
            InitializeComponent();
        }
    }
}
