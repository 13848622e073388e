/*
 * Toolbar command that removes the selected section through the selected design tab's
 * SectionManager. It is enabled only when the main form exists, a design tab is selected, that
 * tab's manager has a selected section and CanRemove is true.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class RemoveSectionCommand : AbstractToolBarCommand
	{
		public override void Run()
		{
			if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
			{
				(FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.RemoveSection();
			}
		}

		public override bool IsEnabled
		{
			get
			{
				if (FormSingleton.MainForm != null)
				{
					if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
					{
						if ((FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.SelectedSection == null || !(FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.CanRemove)
						{
							return false;
						}
						return true;
					}
					return false;
				}
				return false;
			}
		}
	}
}
