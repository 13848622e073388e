/*
 * Menu command that lets the user pick a .prj file and offers to save unsaved changes. It then
 * closes the current project and loads the chosen file. On success the file is added to the recent
 * files and AutoSave runs; on failure an error box is shown.
 */
using System.IO;
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class OpenCommand : AbstractMenuCommand
	{
		public override void Run()
		{
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Open Project";
            dialog.Filter = string.Format("{0} Project Files ({1})|{1}", Application.ProductName, "*.prj");
			dialog.RestoreDirectory = true;
			// The FileOk handler runs before ShowDialog can return OK, so a file with another
			// extension keeps the dialog open.
			dialog.FileOk += new System.ComponentModel.CancelEventHandler(DoOpenFileDialogFileOk);

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				// The save prompt comes only after a file has been accepted, so cancelling the
				// dialog leaves the open project untouched.
				if (FormSingleton.MainForm.IsDirty && !ProjectServices.IsNullProject)
				{
					DialogResult ret = MessageBoxEx.Show(FormSingleton.MainForm, "Contents have been changed. Save?", Application.ProductName,
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

					if (ret == DialogResult.Yes)
					{
						new SaveCommand().Run();
					}
				}

                // The current project is closed before loading, so a failed load shows its error
                // with the old project already closed.
                ProjectServices.CloseProject();
                if (ProjectServices.LoadProject(dialog.FileName))
				{
					RecentFiles.AddRecentFile(dialog.FileName);
					ProjectServices.AutoSave();
				}
				else
				{
					MessageBoxEx.Show(FormSingleton.MainForm, "This is not a " + Application.ProductName + " project file.", Application.ProductName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		
		private void DoOpenFileDialogFileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The third argument makes the comparison ignore case, so "Song.PRJ" passes while
			// "song.txt" is rejected.
			if (sender is OpenFileDialog
				&& string.Compare(Path.GetExtension(((OpenFileDialog)sender).FileName), ".prj", true) != 0)
			{
				MessageBoxEx.Show(FormSingleton.MainForm, "Please select a " + Application.ProductName + " project file.(as *.prj)",
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

				e.Cancel = true;
			}
		}
	}
}
