namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of an IrFrequencySpOptionViewModel.
    /// </summary>
    public partial class UcSpIrFrequencyOption : System.Windows.Controls.UserControl
    {
        public UcSpIrFrequencyOption()
        {
            InitializeComponent();
        }
    }
}
