namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for NonLinearWindow.xaml
    /// </summary>
    public partial class NonLinearWindow : BaseWindow
    {
        public NonLinearWindow()
        {
            InitializeComponent();
        }
    }
}
