/*
 * Shows a Midi_Section's text box only when it has a non-empty, non-virtual path and its type is
 * Midi.
 */
using System.Windows;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class MidiSectionToTextBoxVisibilityConverter : AbstractSectionToTextBoxVisibilityConverter<Midi_Section> {
		protected override bool Verify(Midi_Section? section) { return !string.IsNullOrEmpty(section?.Path) && section.SectionType == SectionTypes.Midi && !section.IsVirtualPath; }
	}
}
