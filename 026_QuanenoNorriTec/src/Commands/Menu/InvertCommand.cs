/*
 * Menu command that has the selected design tab's section editor run DrawInvert. Run acts only
 * when the selected tab is a DesignTabPage with a non-null SectionEditor. IsEnabled keeps the
 * command off unless a project is open and that editor is in Edit mode with a selected range.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class InvertCommand : AbstractMenuCommand
	{
        public override void Run()
        {
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
            {
                ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.DrawInvert();
            }
        }
        public override bool IsEnabled
        {
            get
            {
                // Each cast is reached only after the is test has passed, because && stops at the
                // first false operand.
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null &&
                    FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == ChannelMode.Edit &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.HasSelectedRange)
                {
                    return true;
                }
                return false;
            }
        }
	}
}
