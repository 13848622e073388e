/*
 * Code-behind for one dialog window whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.RAMUsage
{
    /// <summary>Its layout is RAMUsageWindow.xaml.</summary>
    public partial class RAMUsageWindow : Window
    {
        public RAMUsageWindow()
        {
            InitializeComponent();
        }
    }
}
