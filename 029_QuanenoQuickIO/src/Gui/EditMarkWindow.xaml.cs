namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for EditMarkWindow.xaml
    /// </summary>
    public partial class EditMarkWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public EditMarkWindow()
        {
            InitializeComponent();
        }
    }
}
