namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4BBSentences2ndPanel.xaml
    /// </summary>
    public partial class NY4BBSentences2ndPanel : NY3Panel
    {
        /// <summary>
        /// Built on NY3Panel despite the NY4 name; markup root must match.
        /// </summary>
        public NY4BBSentences2ndPanel()
        {
            InitializeComponent();
        }
    }
}
