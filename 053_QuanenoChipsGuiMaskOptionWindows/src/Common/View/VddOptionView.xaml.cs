namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of a VddOptionViewModel.
    /// </summary>
    public partial class VddOptionView : System.Windows.Controls.UserControl
    {
        public VddOptionView()
        {
            InitializeComponent();
        }
    }
}
