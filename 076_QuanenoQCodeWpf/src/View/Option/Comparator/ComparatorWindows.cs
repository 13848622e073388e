/*
 * Code-behind for the comparator window, whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Comparator
{
    /// <summary>Its layout is ComparatorWindow.xaml.</summary>
    public partial class ComparatorWindow : Window
    {
        public ComparatorWindow()
        {
            InitializeComponent();
        }
    }
}
