/*
 * Reopens a project from the recent-files menu, using the item's Text as the file path. A missing
 * or unloadable file is reported and dropped from the recent list. Otherwise any unsaved changes
 * may be saved, the current project is closed and the chosen one is loaded, re-added to the recent
 * list and auto-saved.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using System.IO;
using System.Windows.Forms;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class RecentFileCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			if (!System.IO.File.Exists(Text))
			{
				MessageBoxEx.Show(FormSingleton.MainForm, Text + " doesn't exist.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				RecentFiles.RemoveRecentFile(Text);
				return;
			}
			if (FormSingleton.MainForm.IsDirty && !ProjectServices.IsNullProject)
			{
				DialogResult dialogResult = MessageBoxEx.Show(FormSingleton.MainForm, "Contents have been changed. Save?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				// Only Yes saves; No goes on to close the project without saving.
				if (dialogResult == DialogResult.Yes)
				{
					new SaveCommand().Run();
				}
			}
			// The current project is closed before the load is attempted, whether or not the load
			// then succeeds.
			ProjectServices.CloseProject();
			if (ProjectServices.LoadProject(Text))
			{
				RecentFiles.AddRecentFile(Text);
				ProjectServices.AutoSave();
			}
			else
			{
				MessageBoxEx.Show(FormSingleton.MainForm, "This is not a " + Application.ProductName + " project file.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				RecentFiles.RemoveRecentFile(Text);
			}
		}

		public override bool IsEnabled => true;
	}
}
