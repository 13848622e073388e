namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of an LvdViewModel.
    /// </summary>
    public partial class LvdView : System.Windows.Controls.UserControl
    {
        public LvdView()
        {
            InitializeComponent();
        }
    }
}
