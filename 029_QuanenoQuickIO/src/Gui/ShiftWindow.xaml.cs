namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for ShiftWindow.xaml
    /// </summary>
    public partial class ShiftWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public ShiftWindow()
        {
            InitializeComponent();
        }
    }
}
