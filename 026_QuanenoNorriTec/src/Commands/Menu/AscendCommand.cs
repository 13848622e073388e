/*
 * Runs the ascend drawing on the selected design tab's section editor. The command is enabled only
 * while that editor is in edit mode with a range selected.
 */
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;


namespace Quaneno.NorriTec.Commands.Menu
{
    public class AscendCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Both the tab type and a non-null editor are checked, so Run does nothing on other
            // tabs or before an editor exists.
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage 
                && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
            {
                (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.DrawAscend();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // Returns false before touching the tab control when no project is open or when
                // the main form or its tab control isn't built yet.
                if (Services.Project.ProjectServices.IsNullProject
                    || FormSingleton.MainForm == null || FormSingleton.MainForm.TabManagerControl == null)
                {
                    return false;
                }
                // All three conditions must hold: a design tab, an editor in Edit mode and a
                // selected range. Anything else disables the command.
                if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage
                    && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Edit
                    && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.HasSelectedRange)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
