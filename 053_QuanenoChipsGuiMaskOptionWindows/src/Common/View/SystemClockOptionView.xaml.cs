namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of a SystemClockOptionViewModel.
    /// </summary>
    public partial class SystemClockOptionView : System.Windows.Controls.UserControl
    {
        public SystemClockOptionView()
        {
            InitializeComponent();
        }
    }
}
