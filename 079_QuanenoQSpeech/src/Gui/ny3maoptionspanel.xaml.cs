using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Gui
{
	/// <summary>
	/// Interaction logic for NY3MAOptionsPanel.xaml
	/// </summary>
	public partial class NY3MAOptionsPanel: UserControl
    {
        public NY3MAOptionsPanel()
        {
            // Loads the option rows of the markup.
            InitializeComponent();
        }
    }
}
