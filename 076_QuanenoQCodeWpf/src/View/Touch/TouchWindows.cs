/*
 * Code-behind for one dialog window whose constructor only loads its XAML.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Touch
{
    /// <summary>Its layout is NX1TouchWindow.xaml.</summary>
    public partial class NX1TouchWindow : Window
    {
        public NX1TouchWindow()
        {
            InitializeComponent();
        }
    }
}
