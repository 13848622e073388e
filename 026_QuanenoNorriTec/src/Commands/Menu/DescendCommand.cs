/*
 * Menu command that calls DrawDescend on the selected design tab's section editor. IsEnabled
 * requires an open project, a design tab selected, the editor in edit mode, and a range selected
 * in that editor.
 */
using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class DescendCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Run makes its own checks on the cast and the editor. A tab that is not a design tab,
            // or a missing editor, leaves it a no-op.
            if (MainForm.TabManagerControl.SelectedTab as DesignTabPage != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
            {
                (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.DrawDescend();
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // Unlike copy and cut, edit mode and the selected range are read from the editor
                // itself, not from its current section.
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.HasSelectedRange == true)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
