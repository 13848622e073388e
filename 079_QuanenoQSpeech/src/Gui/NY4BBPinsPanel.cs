namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4BBPinsPanel.xaml
    /// </summary>
    public partial class NY4BBPinsPanel : IPanel
    {
        /// <summary>
        /// The markup root is IPanel, so that base type must stay in step with this class.
        /// </summary>
        public NY4BBPinsPanel()
        {
            InitializeComponent();
        }
    }
}
