/*
 * User control that only loads the content defined in its markup.
 */
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.View
{
    public partial class OptionControl : UserControl
    {
        public OptionControl()
        {
            InitializeComponent();
        }
    }
}
