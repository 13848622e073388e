/*
 * Menu command that calls DrawFlashing on the selected design tab's section editor. It is enabled
 * only with an open project, a design tab selected, the editor in edit mode and a range selected
 * in it.
 */
using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class FlashingCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // The null checks make Run a no-op when the selected tab is not a design tab or has no
            // editor.
            if (MainForm.TabManagerControl.SelectedTab as DesignTabPage != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
            {
                (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.DrawFlashing();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // Same availability rule as the descend command: mode and selection are read from
                // the editor rather than from its current section.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.HasSelectedRange == true)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
