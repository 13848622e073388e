/*
 * Zooms the section editor of the active design tab to its selection. IsEnabled uses the same
 * chain of tests as the other zoom commands but ends with HasSelectedRange, so the command is
 * available only when the current section has a selected range.
 */
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ZoomToSelectionCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Checking SectionEditor for null before the call stops Run from throwing when the
            // design tab has no editor.
            if (MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
            {
                ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.ZoomToSelection();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // The getter returns false at the first failing test. That happens with no
                // project, no main form, a tab that is not a design tab, no current section, a
                // disabled section or no selected range.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled && ((DesignTabPage)MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.HasSelectedRange)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
