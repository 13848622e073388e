namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View.UserControls
{
    /// <summary>
    /// The panel of a CyberonVROptionViewModel.
    /// </summary>
    public partial class CyberonVROptionView : System.Windows.Controls.UserControl
    {
        public CyberonVROptionView()
        {
            InitializeComponent();
        }
    }
}
