/*
 * Command that opens a save dialog for a .vio signal file named after the current project. On OK,
 * it saves the project through ProjectServices if MainForm is dirty, then clears the dirty flag.
 * It is enabled whenever a project is open.
 */
using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using System.Windows.Forms;
using System.IO;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ExportCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (!ProjectServices.IsNullProject)
            {
                string selectPath = ProjectServices.CurrentProjectFilePath;

                // Path.ChangeExtension swaps the project file's extension for .vio and GetFileName
                // drops the folder. A project path ending in demo.prj therefore suggests demo.vio.
                SaveFileDialog sfd = new SaveFileDialog()
                {
                    Title = "Export File",
                    Filter = string.Format("{0} Signal Files ({1})|{1}", Application.ProductName, "*.vio"),
                    FileName = Path.GetFileName(Path.ChangeExtension(selectPath, ".vio"))
                };

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // After OK, IsDirty is cleared even when nothing needed saving. Cancel leaves
                    // the flag as it was.
                    if (MainForm.IsDirty)
                    {
                        ProjectServices.SaveProject();
                    }
                    MainForm.IsDirty = false;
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
