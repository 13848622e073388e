using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3PDOptionsPanel.xaml
    /// </summary>
    public partial class NY3PDOptionsPanel : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the option rows of the markup.
        /// </summary>
        public NY3PDOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
