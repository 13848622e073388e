namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of an IrCarrierOptionViewModel.
    /// </summary>
    public partial class UcIrCarrierOption : System.Windows.Controls.UserControl
    {
        public UcIrCarrierOption()
        {
            InitializeComponent();
        }
    }
}
