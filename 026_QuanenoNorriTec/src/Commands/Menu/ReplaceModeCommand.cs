/*
 * Switches the paste behavior of the current section between Replace and Insert, and reports
 * through IsChecked whether Replace is active. Run reads IsChecked to choose the new mode and acts
 * only when the owner is a DefaultForm. Run and the paste and mode checks use the SectionsPage
 * editor, while the enabled test also looks at the selected tab's editor.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class ReplaceModeCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			if (Owner is DefaultForm)
			{
				// An unchecked item means Insert is active, so Run switches to Replace; once
				// Replace is set IsChecked turns true and the next run goes back to Insert.
				if (!IsChecked)
				{
					FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod = PasteType.Replace;
				}
				else
				{
					FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod = PasteType.Insert;
				}
			}
		}

		public override bool IsEnabled
		{
			get
			{
				// Disabled for the section named "Default" and outside Edit mode.
				if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null && FormSingleton.MainForm.TabManagerControl != null && FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor != null && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.SectionName != "Default" && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit)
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
				// Checked only while the section is in Edit mode with Replace active; this test
				// does not look at whether a project is open.
				if (FormSingleton.MainForm != null && FormSingleton.MainForm.TabManagerControl != null && FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor != null && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod == PasteType.Replace && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit)
				{
					return true;
				}
				return false;
			}
		}
	}
}
