/*
 * Saves the open project to its current path and clears the dirty flag. When the path is an empty
 * string it delegates to SaveAsCommand, whose dialog may be cancelled, leaving the project dirty.
 */
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class SaveCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			if (!ProjectServices.IsNullProject)
			{
				if (ProjectServices.CurrentProjectFilePath == string.Empty)
				{
					new SaveAsCommand().Run();
					return;
				}
				ProjectServices.SaveProject();
				FormSingleton.MainForm.IsDirty = false;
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
