namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View.UserControls
{
    /// <summary>
    /// The panel of the NX1 supply voltage.
    /// </summary>
    public partial class VddOptionView : System.Windows.Controls.UserControl
    {
        public VddOptionView()
        {
            InitializeComponent();
        }
    }
}
