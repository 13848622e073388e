namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// The panel of a VddOptionViewModel.
    /// </summary>
    public partial class UcVddOption : System.Windows.Controls.UserControl
    {
        public UcVddOption()
        {
            InitializeComponent();
        }
    }
}
