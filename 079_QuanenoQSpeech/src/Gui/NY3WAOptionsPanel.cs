using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Interaction logic for NY3WAOptionsPanel.xaml
    /// </summary>
    public partial class NY3WAOptionsPanel : UserControl
    {
        /// <summary>
        /// Markup declares no content, so InitializeComponent builds an empty control.
        /// </summary>
        public NY3WAOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
