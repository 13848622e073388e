/*
 * Launches the registered external writer tool, passing along the project's binary when one sits
 * next to the project file; if the tool is not registered, an error box is shown instead.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using Quaneno.Tools;
using Quaneno.Tools.QWriter;
using System.IO;
using System.Windows.Forms;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class QWriterCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			string empty = string.Empty;
			if (ProjectServices.CurrentProject != null)
			{
				// The candidate binary shares the project file's path with the extension swapped,
				// e.g. demo.prj becomes demo.bin; a missing file is passed on as an empty string.
				empty = Path.ChangeExtension(ProjectServices.CurrentProject.FilePath, ".bin");
				if (!System.IO.File.Exists(empty))
				{
					empty = string.Empty;
				}
			}
			IToolInfo info;
			if (ToolInfoManager.TryGetInfo(ToolId.QWriter, out info))
			{
				info.Invoke(new QWriterInvokeParameter(empty, null));
				return;
			}
			MessageBoxEx.Show(FormSingleton.MainForm, "Please check Q-Writer installation!", Core.ApplicationInfo.AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		public override bool IsEnabled => true;
	}
}
