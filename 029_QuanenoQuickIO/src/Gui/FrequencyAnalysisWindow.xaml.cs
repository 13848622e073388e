namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for FrequencyAnalysisWindow.xaml
    /// </summary>
    public partial class FrequencyAnalysisWindow : BaseWindow
    {
        public FrequencyAnalysisWindow()
        {
            InitializeComponent();
        }
    }
}
