using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4BBOptionsPanel.xaml
    /// </summary>
    public partial class NY4BBOptionsPanel : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the option rows of the markup.
        /// </summary>
        public NY4BBOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
