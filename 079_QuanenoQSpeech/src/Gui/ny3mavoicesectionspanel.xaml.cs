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
	/// Interaction logic for NY3MAVoiceSectionsPanel.xaml
	/// </summary>
	public partial class NY3MAVoiceSectionsPanel: IPanel
	{
        public NY3MAVoiceSectionsPanel()
        {
            // Must run first: it builds the markup and assigns the VoiceMuteDataGrid field, which
            // stays null until then.
            InitializeComponent();
        }
    }
}
