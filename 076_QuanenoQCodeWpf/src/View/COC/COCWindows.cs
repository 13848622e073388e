/*
 * Code-behind for the COC window; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.COC
{
    /// <summary>Its layout is COCWindow.xaml.</summary>
    public partial class COCWindow : Window
    {
        public COCWindow()
        {
            InitializeComponent();
        }
    }
}
