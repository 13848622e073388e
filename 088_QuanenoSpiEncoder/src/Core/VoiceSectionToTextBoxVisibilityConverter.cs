/*
 * Shows a Voice_Section's text box only when it has a non-empty, non-virtual path and its type is
 * Voice.
 */
using System.Windows;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class VoiceSectionToTextBoxVisibilityConverter : AbstractSectionToTextBoxVisibilityConverter<Voice_Section> {
		protected override bool Verify(Voice_Section? section) { return !string.IsNullOrEmpty(section?.Path) && section.SectionType == SectionTypes.Voice && !section.IsVirtualPath; }
	}
}
