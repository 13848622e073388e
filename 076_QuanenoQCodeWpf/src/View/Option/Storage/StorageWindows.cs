/*
 * Code-behind for one dialog window whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Storage
{
    /// <summary>Its layout is StorageWindow.xaml.</summary>
    public partial class StorageWindow : Window
    {
        public StorageWindow()
        {
            InitializeComponent();
        }
    }
}
