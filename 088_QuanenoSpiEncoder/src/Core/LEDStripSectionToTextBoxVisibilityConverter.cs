/*
 * Shows an LEDStrip_Section's text box only when its path option is non-empty, its type is
 * LEDStrip and its path is not virtual.
 */
using System.Windows;

using Quaneno.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class LEDStripSectionToTextBoxVisibilityConverter : AbstractSectionToTextBoxVisibilityConverter<LEDStrip_Section> {
		protected override bool Verify(LEDStrip_Section? section) { return !string.IsNullOrEmpty(section?.Path.Value) && section.SectionType == UserDefinedSectionTypes.LEDStrip && !section.IsVirtualPath; }
	}
}
