/*
 * Code-behind for two dialog windows. Each constructor only loads its XAML layout, and neither
 * window defines an event handler of its own.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.IR
{
    /// <summary>Its layout is IRWindow_NX1.xaml.</summary>
    public partial class IRWindow_NX1 : Window
    {
        public IRWindow_NX1()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is IRWindow_VALRATRA.xaml.</summary>
    public partial class IRWindow_VALRATRA : Window
    {
        public IRWindow_VALRATRA()
        {
            InitializeComponent();
        }
    }
}
