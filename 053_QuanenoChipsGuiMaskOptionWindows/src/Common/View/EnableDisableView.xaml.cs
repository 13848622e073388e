namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of an EnableDisableViewModel: a titled Enable/Disable pair.
    /// </summary>
    public partial class EnableDisableView : System.Windows.Controls.UserControl
    {
        public EnableDisableView()
        {
            InitializeComponent();
        }
    }
}
