namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of an IrFrequencySpOptionViewModel.
    /// </summary>
    public partial class IrFrequencySpOptionView : System.Windows.Controls.UserControl
    {
        public IrFrequencySpOptionView()
        {
            InitializeComponent();
        }
    }
}
