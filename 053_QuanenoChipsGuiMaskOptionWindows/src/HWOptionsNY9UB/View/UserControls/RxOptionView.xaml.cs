namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of an RxOptionViewModel.
    /// </summary>
    public partial class RxOptionView : System.Windows.Controls.UserControl
    {
        public RxOptionView()
        {
            InitializeComponent();
        }
    }
}
