namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of a Timer0SourceViewModel.
    /// </summary>
    public partial class Timer0SourceView : System.Windows.Controls.UserControl
    {
        public Timer0SourceView()
        {
            InitializeComponent();
        }
    }
}
