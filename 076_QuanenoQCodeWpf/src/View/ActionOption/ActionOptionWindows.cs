/*
 * Code-behind for the general, NX1 and NX1EF action-option windows; each constructor only loads
 * its own XAML layout, and none of them has handlers in this code.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.ActionOption
{
    /// <summary>Its layout is ActionWindow.xaml.</summary>
    public partial class ActionWindow : Window
    {
        public ActionWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NX1ActionWindow.xaml.</summary>
    public partial class NX1ActionWindow : Window
    {
        public NX1ActionWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NX1EFActionWindow.xaml.</summary>
    public partial class NX1EFActionWindow : Window
    {
        public NX1EFActionWindow()
        {
            InitializeComponent();
        }
    }
}
