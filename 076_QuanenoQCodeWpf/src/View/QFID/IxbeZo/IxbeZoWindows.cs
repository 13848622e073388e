/*
 * Code-behind for one dialog window whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.IxbeZo
{
    /// <summary>Its layout is IxbeZoQFIDWindow.xaml.</summary>
    public partial class IxbeZoQFIDWindow : Window
    {
        public IxbeZoQFIDWindow()
        {
            InitializeComponent();
        }
    }
}
