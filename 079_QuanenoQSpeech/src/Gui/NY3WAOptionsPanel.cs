using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3WAOptionsPanel.xaml
    /// </summary>
    public partial class NY3WAOptionsPanel : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the option rows of the markup.
        /// </summary>
        public NY3WAOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
