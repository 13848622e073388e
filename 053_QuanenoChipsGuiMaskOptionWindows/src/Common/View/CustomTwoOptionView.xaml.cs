namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// The panel of a CustomTwoOptionViewModel: a titled pair of radio buttons.
    /// </summary>
    public partial class CustomTwoOptionView : System.Windows.Controls.UserControl
    {
        public CustomTwoOptionView()
        {
            InitializeComponent();
        }
    }
}
