namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The divider oscillator panel without the external modes.
    /// </summary>
    public partial class OscFrequencyWithDividerNoEXTModeView : System.Windows.Controls.UserControl
    {
        public OscFrequencyWithDividerNoEXTModeView()
        {
            InitializeComponent();
        }
    }
}
