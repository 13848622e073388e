namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of a CustomThreeOptionViewModel: a titled group of three radio buttons.
    /// </summary>
    public partial class UcCustomThreeOption : System.Windows.Controls.UserControl
    {
        public UcCustomThreeOption()
        {
            InitializeComponent();
        }
    }
}
