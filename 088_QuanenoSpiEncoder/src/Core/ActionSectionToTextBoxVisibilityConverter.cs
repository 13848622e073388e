/*
 * Shows an Action_Section's text box only when it has a non-empty, non-virtual path and its type
 * is Action.
 */
using System;
using System.Windows;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class ActionSectionToTextBoxVisibilityConverter : AbstractSectionToTextBoxVisibilityConverter<Action_Section> {
		protected override bool Verify(Action_Section? section) { return !string.IsNullOrEmpty(section?.Path) && section.SectionType == SectionTypes.Action && !section.IsVirtualPath; }
	}
}
