/*
 * Menu command whose availability matches the color dialog command: it is enabled only with a
 * project open, a design tab selected, a current section present and that section reporting
 * CanQColor.
 */
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class QColorFunctionsCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			string text = Text;
			if (text == "On Route..." && !ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
			{
				_ = (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				// The conditions short-circuit left to right, so each cast and member access after
				// the type test runs only once the tab is known to be a DesignTabPage.
				if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanQColor)
				{
					return true;
				}
				return false;
			}
		}
	}
}
