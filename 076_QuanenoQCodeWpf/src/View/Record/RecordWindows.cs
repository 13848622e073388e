/*
 * Code-behind for one dialog window whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Record
{
    /// <summary>Its layout is RecordWindow_NX1.xaml.</summary>
    public partial class RecordWindow_NX1 : Window
    {
        public RecordWindow_NX1()
        {
            InitializeComponent();
        }
    }
}
