namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a PowerOnClockViewModel.
    /// </summary>
    public partial class PowerOnClockView : System.Windows.Controls.UserControl
    {
        public PowerOnClockView()
        {
            InitializeComponent();
        }
    }
}
