namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View.UserControls
{
    /// <summary>
    /// A voltage panel with 1.8 V, 2.5 V and 3.3 V columns; the owner sizes the columns and styles the 2.5 V and 3.3 V buttons.
    /// </summary>
    public partial class LdoVoltageView : System.Windows.Controls.UserControl
    {
        public LdoVoltageView()
        {
            InitializeComponent();
        }
    }
}
