/*
 * Menu command that moves the selected design tab's section editor to the start through GoToStart.
 * It is enabled with an open project and a design tab whose current section is enabled. Edit mode
 * is not required, so the command is available in any mode.
 */
using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class GoToStartCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Run checks only the tab cast and the editor. The current-section test is made in
            // IsEnabled.
            if (MainForm.TabManagerControl.SelectedTab as DesignTabPage != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
            {
                (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.GoToStart();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // Same terms as the go-to-end command. Each earlier term guards the next against
                // null.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled==true)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
