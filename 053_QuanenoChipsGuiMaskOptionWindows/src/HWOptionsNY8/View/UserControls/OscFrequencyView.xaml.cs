namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an OscFrequencyViewModel; the owner disables the HXT, XT and LXT choices a chip lacks.
    /// </summary>
    public partial class OscFrequencyView : System.Windows.Controls.UserControl
    {
        public OscFrequencyView()
        {
            InitializeComponent();
        }
    }
}
