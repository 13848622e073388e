namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3PESentencesPanel.xaml
    /// </summary>
    public partial class NY3PESentencesPanel : NY3Panel
    {
        /// <summary>
        /// The markup root is NY3Panel, so that base type must stay in step with this class.
        /// </summary>
        public NY3PESentencesPanel()
        {
            InitializeComponent();
        }
    }
}
