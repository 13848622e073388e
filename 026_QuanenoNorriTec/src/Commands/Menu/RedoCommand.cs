/*
 * Redoes the last undone edit in the current section of the selected design tab and marks the main
 * form dirty. Run acts only when that section has focus and CanRedo is true. IsEnabled checks the
 * same conditions, plus an open project and a non-null form, tab and section.
 */
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class RedoCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			if (Gui.FormSingleton.MainForm.SelectedTabPage is DesignTabPage)
			{
				DesignTabPage designTabPage = Gui.FormSingleton.MainForm.SelectedTabPage as DesignTabPage;
				if (designTabPage.SectionEditor.CurrentSection.Focused && designTabPage.SectionEditor.CurrentSection.CanRedo)
				{
					designTabPage.SectionEditor.CurrentSection.Redo();
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}
			// Reached only after a redo ran; the setter is invoked only on a change from clean to
			// dirty.
			if (!Gui.FormSingleton.MainForm.IsDirty)
			{
				Gui.FormSingleton.MainForm.IsDirty = true;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm != null && Gui.FormSingleton.MainForm.SelectedTabPage != null && Gui.FormSingleton.MainForm.SelectedTabPage is DesignTabPage)
				{
					DesignTabPage designTabPage = Gui.FormSingleton.MainForm.SelectedTabPage as DesignTabPage;
					if (designTabPage.SectionEditor.CurrentSection != null && designTabPage.SectionEditor.CurrentSection.Focused && designTabPage.SectionEditor.CurrentSection.CanRedo)
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
