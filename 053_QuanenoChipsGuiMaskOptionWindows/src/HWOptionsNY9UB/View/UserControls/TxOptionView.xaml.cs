namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of a TxOptionViewModel.
    /// </summary>
    public partial class TxOptionView : System.Windows.Controls.UserControl
    {
        public TxOptionView()
        {
            InitializeComponent();
        }
    }
}
