namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4BBPins_2ndPanel.xaml
    /// </summary>
    public partial class NY4BBPins_2ndPanel : IPanel
    {
        /// <summary>
        /// The markup root is IPanel, so that base type must stay in step with this class.
        /// </summary>
        public NY4BBPins_2ndPanel()
        {
            InitializeComponent();
        }
    }
}
