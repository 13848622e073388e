namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View.UserControls
{
    /// <summary>
    /// The panel of an InputVoltageOptionViewModel.
    /// </summary>
    public partial class InputVoltageOptionView : System.Windows.Controls.UserControl
    {
        public InputVoltageOptionView()
        {
            InitializeComponent();
        }
    }
}
