namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of an EnableDisableViewModel: a titled Enable/Disable pair.
    /// </summary>
    public partial class UcEnableDisableOption : System.Windows.Controls.UserControl
    {
        public UcEnableDisableOption()
        {
            InitializeComponent();
        }
    }
}
