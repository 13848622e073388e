namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of a SystemClockOptionViewModel.
    /// </summary>
    public partial class UcSystemClockOption : System.Windows.Controls.UserControl
    {
        public UcSystemClockOption()
        {
            InitializeComponent();
        }
    }
}
