namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a Timer16BitModeViewModel.
    /// </summary>
    public partial class Timer16BitModeView : System.Windows.Controls.UserControl
    {
        public Timer16BitModeView()
        {
            InitializeComponent();
        }
    }
}
