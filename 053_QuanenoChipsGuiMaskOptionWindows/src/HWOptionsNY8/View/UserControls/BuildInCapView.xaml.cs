namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a BuildInCapViewModel.
    /// </summary>
    public partial class BuildInCapView : System.Windows.Controls.UserControl
    {
        public BuildInCapView()
        {
            InitializeComponent();
        }
    }
}
