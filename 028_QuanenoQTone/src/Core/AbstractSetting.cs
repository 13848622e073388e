/*
 * Contract for a setting with a title: per-project checks deciding whether Midi, Mute and Voice
 * add commands may run, insert checks that also receive the grid, and counts of Midi and Voice
 * sections.
 */
using System.Windows.Controls;

namespace Quaneno.QTone.Core
{
	internal abstract class AbstractSetting
	{
		internal abstract string Title { get; }
		internal abstract bool CanExecute_Add_Midi_Command(QToneProject project);
		internal abstract bool CanExecute_Insert_Midi_Command(QToneProject project, DataGrid dataGrid);

		internal abstract bool CanExecute_Add_Mute_Command(QToneProject project);
		internal abstract bool CanExecute_Insert_Mute_Command(QToneProject project, DataGrid dataGrid);

		internal abstract bool CanExecute_Add_Voice_Command(QToneProject project);
		internal abstract bool CanExecute_Insert_Voice_Command(QToneProject project, DataGrid dataGrid);
		internal abstract int MidiSectionCount(QToneProject project);
		internal abstract int VoiceSectionCount(QToneProject project);
	}
}
