/*
 * Zooms out the section editor on the active design tab, and reports through IsEnabled whether
 * that is currently allowed. Both members reach the editor through
 * MainForm.TabManagerControl.SelectedTab, which must be a DesignTabPage.
 */
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ZoomOutCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // The is-test comes before each cast, so when another kind of tab is selected, Run
            // does nothing instead of throwing InvalidCastException.
            if (MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
            {
                ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.ZoomOut();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // The && chain stops at the first false test, so each null check and the
                // DesignTabPage test guard the member accesses after them. The command is enabled
                // only when ProjectServices.IsNullProject is false and the current section is
                // non-null, Enabled and reports CanZoomOut.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.CanZoomOut)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
