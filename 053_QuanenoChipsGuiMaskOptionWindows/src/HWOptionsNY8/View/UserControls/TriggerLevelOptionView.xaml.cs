namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an InputVoltageLevelOptionViewModel; the owner narrows its Schmitt column.
    /// </summary>
    public partial class TriggerLevelOptionView : System.Windows.Controls.UserControl
    {
        public TriggerLevelOptionView()
        {
            InitializeComponent();
        }
    }
}
