using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Gui
{
	/// <summary>
	/// Interaction logic for NY3MASentencesPanel.xaml
	/// </summary>
	public partial class NY3MASentencesPanel: NY3Panel
	{
        public NY3MASentencesPanel()
        {
            // Loads the markup: the step buttons and the step grid.
            InitializeComponent();
        }
    }
}
