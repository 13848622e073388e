/*
 * Loads the control's XAML content and adds no behavior of its own.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.File;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.Option
{
    /// <summary>
    /// OptionControl.xaml 的互動邏輯
    /// </summary>
    public partial class OptionControl : UserControl
    {
        public OptionControl()
        {
            InitializeComponent();
        }
    }
}
