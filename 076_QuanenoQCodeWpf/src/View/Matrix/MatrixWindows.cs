/*
 * Code-behind for the matrix window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Matrix
{
    /// <summary>Its layout is MatrixWindow.xaml.</summary>
    public partial class MatrixWindow : Window
    {
        public MatrixWindow()
        {
            InitializeComponent();
        }
    }
}
