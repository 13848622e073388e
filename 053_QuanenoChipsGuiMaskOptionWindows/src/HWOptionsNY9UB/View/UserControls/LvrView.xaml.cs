namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of an LvrViewModel.
    /// </summary>
    public partial class LvrView : System.Windows.Controls.UserControl
    {
        public LvrView()
        {
            InitializeComponent();
        }
    }
}
