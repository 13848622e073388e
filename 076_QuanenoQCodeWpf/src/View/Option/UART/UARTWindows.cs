/*
 * Code-behind for three dialog windows. Each constructor only loads its XAML layout, and no
 * handler is defined.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.UART
{
    /// <summary>Its layout is NY6UARTWindow.xaml.</summary>
    public partial class NY6UARTWindow : Window
    {
        public NY6UARTWindow()
        {
            // InitializeComponent builds the window from its XAML and must run before any named
            // control is touched.
            InitializeComponent();
        }
    }

    /// <summary>Its layout is UARTWindow.xaml.</summary>
    public partial class UARTWindow : Window
    {
        public UARTWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is UARTWindow_NX1.xaml.</summary>
    public partial class UARTWindow_NX1 : Window
    {
        public UARTWindow_NX1()
        {
            InitializeComponent();
        }
    }
}
