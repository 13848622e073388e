using System.Windows;
using System.Windows.Controls;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Gui
{
	/// <summary>
	/// Interaction logic for NY3MASentences2ndPanel.xaml
	/// </summary>
	public partial class NY3MASentences2ndPanel: NY3Panel
	{
        public NY3MASentences2ndPanel()
        {
            // Like the first sentence panel, the markup holds the step buttons and the step grid
            // (of page 2).
            InitializeComponent();
        }
    }
}
