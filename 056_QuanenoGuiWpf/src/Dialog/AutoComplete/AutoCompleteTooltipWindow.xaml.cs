/*
 * Code-behind for the tooltip window; it only loads its XAML layout.
 */
using System.Windows;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
    public partial class AutoCompleteTooltipWindow : Window
    {
        public AutoCompleteTooltipWindow()
        {
            InitializeComponent();
        }
    }
}
