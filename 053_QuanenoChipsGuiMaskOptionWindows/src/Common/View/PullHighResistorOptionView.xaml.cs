namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of a PullHighResistorOptionViewModel.
    /// </summary>
    public partial class PullHighResistorOptionView : System.Windows.Controls.UserControl
    {
        public PullHighResistorOptionView()
        {
            InitializeComponent();
        }
    }
}
