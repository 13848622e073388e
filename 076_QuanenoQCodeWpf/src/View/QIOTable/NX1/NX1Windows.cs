/*
 * Code-behind for two dialog windows; each constructor only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.QIOTable.NX1
{
    /// <summary>Its layout is ConfigureWindow.xaml.</summary>
    public partial class ConfigureWindow : Window
    {
        public ConfigureWindow()
        {
            // InitializeComponent creates the controls declared in the XAML, so it has to run
            // first.
            InitializeComponent();
        }
    }

    /// <summary>Its layout is QIOWindow.xaml.</summary>
    public partial class QIOWindow : Window
    {
        public QIOWindow()
        {
            InitializeComponent();
        }
    }
}
