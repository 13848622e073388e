namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for ReorderQIOWindow.xaml
    /// </summary>
    public partial class ReorderQIOWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public ReorderQIOWindow()
        {
            InitializeComponent();
        }
    }
}
