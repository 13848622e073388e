using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3PDOptionsPanel.xaml
    /// </summary>
    public partial class NY3PDOptionsPanel : UserControl
    {
        /// <summary>
        /// Markup declares no content, so InitializeComponent builds an empty control.
        /// </summary>
        public NY3PDOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
