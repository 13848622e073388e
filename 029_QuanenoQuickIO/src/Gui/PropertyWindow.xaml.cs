namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for PropertyWindow.xaml
    /// </summary>
    public partial class PropertyWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public PropertyWindow()
        {
            InitializeComponent();
        }
    }
}
