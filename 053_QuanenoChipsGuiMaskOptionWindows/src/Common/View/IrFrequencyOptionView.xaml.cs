namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of an IrFrequencyOptionViewModel.
    /// </summary>
    public partial class IrFrequencyOptionView : System.Windows.Controls.UserControl
    {
        public IrFrequencyOptionView()
        {
            InitializeComponent();
        }
    }
}
