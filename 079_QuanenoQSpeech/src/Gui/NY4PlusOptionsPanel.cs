using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4PlusOptionsPanel.xaml
    /// </summary>
    public partial class NY4PlusOptionsPanel : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the option rows of the markup.
        /// </summary>
        public NY4PlusOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
