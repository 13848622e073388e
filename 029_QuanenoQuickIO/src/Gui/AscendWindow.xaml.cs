namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for AscendWindow.xaml
    /// </summary>
    public partial class AscendWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public AscendWindow()
        {
            InitializeComponent();
        }
    }
}
