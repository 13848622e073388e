/*
 * Menu command that copies the selected range of the section currently open in the sections page
 * editor. IsEnabled requires an open project, a selected design tab, and a current section that is
 * in edit mode with a range selected. Run passes the copy to that section.
 */
using System.Windows.Forms;

using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class CopyCommand :AbstractMenuCommand
    {
        public override void Run()
        {
            // When the editor or its current section is null, Run does nothing.
            if (MainForm.TabManagerControl.SectionsPage.SectionEditor != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null)
            {
                MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.Copy();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // The && chain stops at the first false term, so each later member is read only
                // after the earlier ones proved non-null.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && MainForm.TabManagerControl.SectionsPage != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.HasSelectedRange == true)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
