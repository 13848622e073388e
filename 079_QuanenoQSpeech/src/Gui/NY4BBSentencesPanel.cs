namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4BBSentencesPanel.xaml
    /// </summary>
    public partial class NY4BBSentencesPanel : NY3Panel
    {
        /// <summary>
        /// Built on NY3Panel despite the NY4 name; markup root must match.
        /// </summary>
        public NY4BBSentencesPanel()
        {
            InitializeComponent();
        }
    }
}
