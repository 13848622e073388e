namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a StartupTimeViewModel; the owner narrows the low and lowest time columns.
    /// </summary>
    public partial class StartupTimeView : System.Windows.Controls.UserControl
    {
        public StartupTimeView()
        {
            InitializeComponent();
        }
    }
}
