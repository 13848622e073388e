namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for Quaneno.Quick_IO.Gui.OffsetWindow.xaml
    /// </summary>
    public partial class OffsetWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public OffsetWindow()
        {
            InitializeComponent();
        }
    }
}
