using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY4PlusOptionsPanel.xaml
    /// </summary>
    public partial class NY4PlusOptionsPanel : UserControl
    {
        /// <summary>
        /// Markup declares no content, so InitializeComponent builds an empty control.
        /// </summary>
        public NY4PlusOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
