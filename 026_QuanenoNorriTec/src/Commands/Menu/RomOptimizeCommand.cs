/*
 * Toggles OptimizeView on the current section of the selected design tab and shows that flag as
 * the menu checkmark. Run, IsEnabled and IsChecked share one chain of conditions: a project is
 * open, a design tab is selected, and its current section exists, is Enabled, is in Edit mode and
 * reports CanEdited. IsChecked adds OptimizeView to that chain.
 */
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class RomOptimizeCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			// Each operand reads the selected tab again and short-circuits, so the section is only
			// touched after the type test passes and CurrentSection is non-null.
			if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanEdited)
			{
				(Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OptimizeView = !(Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OptimizeView;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				// Matches the guard in Run, so whenever the item is enabled a click flips the
				// flag.
				if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanEdited)
				{
					return true;
				}
				return false;
			}
		}

		public override bool IsChecked
		{
			get
			{
				// Because the same guard comes before the flag, the item shows unchecked whenever
				// the command is disabled, even if OptimizeView is still true on the section, for
				// example after leaving Edit mode.
				if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanEdited && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OptimizeView)
				{
					return true;
				}
				return false;
			}
		}
	}
}
