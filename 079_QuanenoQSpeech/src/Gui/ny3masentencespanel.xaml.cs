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
            // Loads the markup, which declares no children, so this sentence panel shows only what
            // NY3Panel itself provides.
            InitializeComponent();
        }
    }
}
