/*
 * Menu command that replaces the current project with a new one of IC series NY1B007A, first
 * offering to save unsaved changes, then autosaving.
 */
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class NewCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			// The prompt offers only Yes and No, so the new project is created either way;
			// answering No discards the changes.
			if (FormSingleton.MainForm.IsDirty && !ProjectServices.IsNullProject)
			{
				DialogResult ret = MessageBoxEx.Show(FormSingleton.MainForm, "Contents have been changed. Save?", Application.ProductName,
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

				if (ret == DialogResult.Yes)
				{
					new SaveCommand().Run();
				}
			}

            ProjectServices.CloseProject();
            ProjectServices.CreateProject(IcSeries.NY1B007A);
			ProjectServices.AutoSave();
		}
	}
}
