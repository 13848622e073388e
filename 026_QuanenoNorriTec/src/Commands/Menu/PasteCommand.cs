/*
 * Menu command that pastes into the current section of the tab manager's SectionsPage. IsEnabled
 * needs an open project, a DesignTabPage as the selected tab, and an enabled current section in
 * Edit mode. A section whose PasteMethod is Replace also needs a selected range, while Insert does
 * not. Run reads SectionsPage directly rather than the selected tab.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class PasteCommand : AbstractMenuCommand
	{
        public override void Run()
        {
            // If either the editor or its current section is null, Run returns without pasting.
            if (FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor != null && FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null)
            {
                FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.Paste();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // Replace branch: true only when the current section also has a selected range.
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null &&
                    FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage != null && 
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.Enabled &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit && 
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.HasSelectedRange &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod == PasteType.Replace)
                {
                    return true;
                }
                else if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null &&
                    FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage != null && 
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.Enabled &&
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit && 
                    FormSingleton.MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod == PasteType.Insert)
                {
                    return true;
                }

                return false;
            }
        }
	}
}
