/*
 * Shows a UserDefined_Section's text box only when its path option is non-empty, its type is
 * UserDefinition and its path is not virtual.
 */
using System.Windows;
using Quaneno.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class UserDefinedSectionToTextBoxVisibilityConverter : AbstractSectionToTextBoxVisibilityConverter<UserDefined_Section> {
		protected override bool Verify(UserDefined_Section? section) { return !string.IsNullOrEmpty(section?.Path.Value) && section.SectionType == UserDefinedSectionTypes.UserDefinition && !section.IsVirtualPath; }
	}
}
