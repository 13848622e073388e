namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for ImportQIOWindow.xaml
    /// </summary>
    public partial class ImportQIOWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public ImportQIOWindow()
        {
            InitializeComponent();
        }
    }
}
