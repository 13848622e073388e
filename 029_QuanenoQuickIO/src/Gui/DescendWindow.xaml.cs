namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for DescendWindow.xaml
    /// </summary>
    public partial class DescendWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public DescendWindow()
        {
            InitializeComponent();
        }
    }
}
