/*
 * Shows a CyberonVoiceRecognition_Section's text box only when its path option is non-empty, its
 * type is CVR and its path is not virtual.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core {
	internal class CyberonVoiceRecognitionSectionToTextBoxVisibilityConverter : AbstractSectionToTextBoxVisibilityConverter<CyberonVoiceRecognition_Section> {
		protected override bool Verify(CyberonVoiceRecognition_Section? section) { return !string.IsNullOrEmpty(section?.Path.Value) && section.SectionType == UserDefinedSectionTypes.CVR && !section.IsVirtualPath; }
	}
}
