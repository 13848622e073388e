/*
 * Menu command enabled only when a project is open, the main form and tab control exist, a design
 * tab is selected and its section editor is in Normal mode.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class SectionCrossingCommand : AbstractMenuCommand
	{
		public override void Run()
		{
		}

		public override bool IsEnabled
		{
			get
			{
				if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null && FormSingleton.MainForm.TabManagerControl != null && FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal)
				{
					return true;
				}
				return false;
			}
		}
	}
}
