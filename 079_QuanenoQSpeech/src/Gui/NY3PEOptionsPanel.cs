using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3PEOptionsPanel.xaml
    /// </summary>
    public partial class NY3PEOptionsPanel : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the option rows of the markup.
        /// </summary>
        public NY3PEOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
