/*
 * Menu command whose availability follows the selected design tab's section editor.
 */
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using static Quaneno.NorriTec.Gui.FormSingleton;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class EndTimeCommand : AbstractMenuCommand
    {
        public override void Run()
        {
           
        }

        public override bool IsEnabled
        {
            get
            {
                // True only with an open project, a design tab selected and its editor in edit
                // mode. There is no current-section test, unlike the EndMsTime toolbar command.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Edit)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
