namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of a PwmCurrentOptionViewModel.
    /// </summary>
    public partial class PwmCurrentOptionView : System.Windows.Controls.UserControl
    {
        public PwmCurrentOptionView()
        {
            InitializeComponent();
        }
    }
}
