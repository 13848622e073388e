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
