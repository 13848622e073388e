/*
 * Applies ZoomOutFull to the section editor of the active design tab. It is enabled under the same
 * conditions as ZoomOutCommand, including the CanZoomOut check.
 */
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ZoomOutFullCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Run goes ahead only when the selected tab is a DesignTabPage with a non-null
            // SectionEditor, and otherwise does nothing.
            if (MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
            {
                ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.ZoomOutFull();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // The tests run left to right and stop at the first false one. CanZoomOut is the
                // last gate, so when the current section cannot zoom out any further, full
                // zoom-out is disabled too.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.CanZoomOut)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
