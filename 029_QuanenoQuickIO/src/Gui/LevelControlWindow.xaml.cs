namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for LevelControlWindow.xaml
    /// </summary>
    public partial class LevelControlWindow : BaseWindow
    {
        /// <summary>
        /// The code-behind only loads the XAML and defines no handlers.
        /// </summary>
        public LevelControlWindow()
        {
            InitializeComponent();
        }
    }
}
