namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of a TxSlewRateViewModel.
    /// </summary>
    public partial class TxSlewRateOptionView : System.Windows.Controls.UserControl
    {
        public TxSlewRateOptionView()
        {
            InitializeComponent();
        }
    }
}
