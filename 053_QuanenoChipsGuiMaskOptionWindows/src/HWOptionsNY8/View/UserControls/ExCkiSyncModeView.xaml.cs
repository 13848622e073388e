namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an ExCkiSyncModeViewModel.
    /// </summary>
    public partial class ExCkiSyncModeView : System.Windows.Controls.UserControl
    {
        public ExCkiSyncModeView()
        {
            InitializeComponent();
        }
    }
}
