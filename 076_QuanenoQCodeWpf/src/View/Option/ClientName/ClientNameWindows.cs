/*
 * Code-behind for the client window, whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.ClientName
{
    /// <summary>Its layout is ClientWindow.xaml.</summary>
    public partial class ClientWindow : Window
    {
        public ClientWindow()
        {
            InitializeComponent();
        }
    }
}
