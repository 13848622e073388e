/*
 * Menu command that cuts the selected range of the section open in the sections page editor. It is
 * enabled under the copy command's conditions, plus the editor's CanCut flag. Run passes the cut
 * to the current section.
 */
using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class CutCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // A null editor or null current section makes Run a no-op.
            if (MainForm.TabManagerControl.SectionsPage.SectionEditor != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null)
            {
                MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.Cut();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // CanCut is the last term, so it is read only after every earlier condition holds.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && MainForm.TabManagerControl.SectionsPage != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.HasSelectedRange == true && MainForm.TabManagerControl.SectionsPage.SectionEditor.CanCut)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
