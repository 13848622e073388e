namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an OscFrequencyViewModel whose high IRC runs through a divider.
    /// </summary>
    public partial class OscFrequencyWithDividerView : System.Windows.Controls.UserControl
    {
        public OscFrequencyWithDividerView()
        {
            InitializeComponent();
        }
    }
}
