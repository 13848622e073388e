namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a WatchDogViewModel.
    /// </summary>
    public partial class WatchDogView : System.Windows.Controls.UserControl
    {
        public WatchDogView()
        {
            InitializeComponent();
        }
    }
}
