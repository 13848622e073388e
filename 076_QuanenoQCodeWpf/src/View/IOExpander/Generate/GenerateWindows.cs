/*
 * Code-behind for the bin generator window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.Generate
{
    /// <summary>Its layout is BinGeneratorWindow.xaml.</summary>
    public partial class BinGeneratorWindow : Window
    {
        public BinGeneratorWindow()
        {
            InitializeComponent();
        }
    }
}
