namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of a CustomTwoOptionViewModel: a titled pair of radio buttons.
    /// </summary>
    public partial class UcCustomTwoOption : System.Windows.Controls.UserControl
    {
        public UcCustomTwoOption()
        {
            InitializeComponent();
        }
    }
}
