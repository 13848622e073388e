namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View.UserControl
{
    /// <summary>
    /// The LCD voltage panel; the owner sizes its VLCD source column.
    /// </summary>
    public partial class LcdVoltageView : System.Windows.Controls.UserControl
    {
        public LcdVoltageView()
        {
            InitializeComponent();
        }
    }
}
