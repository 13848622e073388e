namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of a KeyScanFreqViewModel.
    /// </summary>
    public partial class KeyScanFreqView : System.Windows.Controls.UserControl
    {
        public KeyScanFreqView()
        {
            InitializeComponent();
        }
    }
}
