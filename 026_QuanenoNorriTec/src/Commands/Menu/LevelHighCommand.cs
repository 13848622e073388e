/*
 * Menu command that calls DrawLevelHigh on the selected design tab's section editor. It is enabled
 * only when a project is open, the selected tab is a DesignTabPage, and that tab's editor is in
 * Edit mode with a selected range.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class LevelHighCommand : AbstractMenuCommand
	{
        public override void Run()
        {
            // Without a DesignTabPage or with a null SectionEditor, Run returns without drawing.
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
            {
                ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.DrawLevelHigh();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null &&
                    FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == ChannelMode.Edit &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.HasSelectedRange)
                {
                    return true;
                }
                return false;
            }
        }
	}
}
