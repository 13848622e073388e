namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an IrCurrentViewModel.
    /// </summary>
    public partial class IrCurrentView : System.Windows.Controls.UserControl
    {
        public IrCurrentView()
        {
            InitializeComponent();
        }
    }
}
