/*
 * Asks the selected design tab's section editor to reverse its content through DrawReverse. It is
 * enabled only with a project open, the editor itself in Normal mode and a selected range present;
 * Run checks just the tab type and a non-null editor.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class ReverseCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor != null)
			{
				(FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.DrawReverse();
			}
		}

		public override bool IsEnabled
		{
			get
			{
				if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null && FormSingleton.MainForm.TabManagerControl != null && FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal && (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.HasSelectedRange)
				{
					return true;
				}
				return false;
			}
		}
	}
}
