using System.Windows;
using System.Windows.Controls;
using Quaneno.Audio.Engines.Output;
using Quaneno.Bin.Analyzers.Heuristic;
using Quaneno.Bin.Analyzers.Heuristic.Connections;
using Quaneno.Bin.Audio;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Sentences;
using Quaneno.Bin.Core.Structs;
using Quaneno.Bin.Core.Themes;
using Quaneno.Tools.Audio.Waveforms;

namespace Quaneno.QSpeech.Gui
{
	/// <summary>
	/// Interaction logic for NY3MASentences2ndPanel.xaml
	/// </summary>
	public partial class NY3MASentences2ndPanel: NY3Panel
	{
        public NY3MASentences2ndPanel()
        {
            // Like the first sentence panel, the markup adds nothing, so all content comes from
            // NY3Panel.
            InitializeComponent();
        }
    }
}
