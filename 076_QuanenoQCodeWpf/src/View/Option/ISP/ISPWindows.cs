/*
 * Code-behind for one dialog window whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.ISP
{
    /// <summary>Its layout is ISPWindow.xaml.</summary>
    public partial class ISPWindow : Window
    {
        public ISPWindow()
        {
            InitializeComponent();
        }
    }
}
