namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for ExportQIOWindow.xaml
    /// </summary>
    public partial class ExportQIOWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public ExportQIOWindow()
        {
            InitializeComponent();
        }
    }
}
