namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a NoiseFilterViewModel.
    /// </summary>
    public partial class NoiseFilterView : System.Windows.Controls.UserControl
    {
        public NoiseFilterView()
        {
            InitializeComponent();
        }
    }
}
