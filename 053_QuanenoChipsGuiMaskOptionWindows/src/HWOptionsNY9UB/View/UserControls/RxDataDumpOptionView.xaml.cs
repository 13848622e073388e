namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View.UserControls
{
    /// <summary>
    /// The panel of an RxDataDumpViewModel.
    /// </summary>
    public partial class RxDataDumpOptionView : System.Windows.Controls.UserControl
    {
        public RxDataDumpOptionView()
        {
            InitializeComponent();
        }
    }
}
