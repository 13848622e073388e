/*
 * Code-behind for two dialog windows, ConfigureWindow and PWMIOWindow; each constructor only loads
 * its XAML layout.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.PWMIO.IxbeZo
{
    /// <summary>Its layout is ConfigureWindow.xaml.</summary>
    public partial class ConfigureWindow : Window
    {
        public ConfigureWindow()
        {
            // InitializeComponent must run first, because it creates the controls declared in the
            // XAML.
            InitializeComponent();
        }
    }

    /// <summary>Its layout is PWMIOWindow.xaml.</summary>
    public partial class PWMIOWindow : Window
    {
        public PWMIOWindow()
        {
            InitializeComponent();
        }
    }
}
