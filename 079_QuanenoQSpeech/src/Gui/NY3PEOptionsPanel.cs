using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3PEOptionsPanel.xaml
    /// </summary>
    public partial class NY3PEOptionsPanel : UserControl
    {
        /// <summary>
        /// Markup declares no content, so InitializeComponent builds an empty control.
        /// </summary>
        public NY3PEOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
