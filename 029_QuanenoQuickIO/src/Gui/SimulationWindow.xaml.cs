namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for SimulationWindow.xaml
    /// </summary>
    public partial class SimulationWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public SimulationWindow()
        {
            InitializeComponent();
        }
    }
}
