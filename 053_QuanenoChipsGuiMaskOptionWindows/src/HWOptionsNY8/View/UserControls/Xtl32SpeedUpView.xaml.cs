namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an Xtl32SpeedUpViewModel.
    /// </summary>
    public partial class Xtl32SpeedUpView : System.Windows.Controls.UserControl
    {
        public Xtl32SpeedUpView()
        {
            InitializeComponent();
        }
    }
}
