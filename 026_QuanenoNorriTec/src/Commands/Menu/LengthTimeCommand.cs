/*
 * Menu command whose Run does nothing; it only supplies IsEnabled. IsEnabled is true when a
 * project is open, the main form and tab control exist, the selected tab is a DesignTabPage, and
 * its section editor is in Edit mode, with no selected range needed.
 */
using System.Windows.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class LengthTimeCommand : AbstractMenuCommand
    {
        public override void Run()
        {
        }

        public override bool IsEnabled
        {
            get
            {
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null &&
                    FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == ChannelMode.Edit)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
