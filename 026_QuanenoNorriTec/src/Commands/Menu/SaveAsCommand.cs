/*
 * Asks for a new project file name and saves the open project there, then clears the dirty flag
 * and records the file among recent files; cancelling the dialog changes nothing.
 */
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using System.IO;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class SaveAsCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			if (!ProjectServices.IsNullProject)
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				// With a product name of Demo the filter reads "Demo Project Files (*.prj)|*.prj".
				saveFileDialog.Filter = string.Format("{0} Project Files ({1})|{1}", System.Windows.Forms.Application.ProductName, "*.prj");
				saveFileDialog.FileName = ((!string.IsNullOrEmpty(ProjectServices.CurrentProjectFilePath)) ? Path.GetFileName(ProjectServices.CurrentProjectFilePath) : "Project.prj");
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					ProjectServices.SaveAsProject(saveFileDialog.FileName);
					FormSingleton.MainForm.IsDirty = false;
					RecentFiles.AddRecentFile(saveFileDialog.FileName);
				}
			}
		}

		public override bool IsEnabled
		{
			get
			{
				if (!ProjectServices.IsNullProject)
				{
					return true;
				}
				return false;
			}
		}
	}
}
