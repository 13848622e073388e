/*
 * Builds the open project after making sure it is saved. Run first tidies the node data in every
 * channel and refreshes each open design tab, then takes one of three save paths: a project with
 * no file goes through a confirm box and a save dialog, a modified project asks whether to save,
 * and a clean one is saved without asking. ProjectServices.BuildProject is reached only after a
 * save was chosen. VerifyData checks the binary at the project path against the section length and
 * project rules.
 */
using Quaneno.Action.Core;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Generator;
using Quaneno.NorriTec.Utility;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using System.Windows.Forms;
using Quaneno.NorriTec.Gui;
using System.IO;
using Quaneno.Tools;
using System;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class BuildCommand : AbstractMenuCommand
    {

        public override void Run()
        {
            if (!ProjectServices.IsNullProject)
            {
                // Nodes of every channel in every section are optimized before anything is saved,
                // so both the save and the build see the optimized lists.
                foreach (ISection section in ProjectServices.CurrentProject.Sections)
                {
                    foreach (IChannel channel in section.Channels)
                    {
                        GuiHandler.OptimizeNodes(channel.Nodes);
                    }
                }
                // Only design tabs that have a current section are refreshed; other tab pages are
                // skipped.
                foreach (TabPage page in FormSingleton.MainForm.TabManagerControl.TabPages)
                {
                    if (page is DesignTabPage)
                    {
                        DesignTabPage designTabPage = page as DesignTabPage;
                        if (designTabPage.SectionEditor.CurrentSection != null)
                        {
                            designTabPage.SectionEditor.CurrentSection.ReView();
                        }
                    }
                }
                // An empty path means the project has no file yet. The build then needs one,
                // offered first at the desktop default.
                if (ProjectServices.CurrentProjectFilePath == string.Empty)
                {
                    string projectDefault = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), "NorriTec_001.prj");
                    string[] param = new string[] { projectDefault };
                    string projectFilePath = MessageBook.GetMessage(106, param);
                    // Answering No ends the command without saving or building.
                    if (MessageBoxEx.Show(FormSingleton.MainForm, projectFilePath, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        // The default path is stored on the project before the dialog opens and
                        // reset to empty if the dialog is cancelled, so a cancelled save leaves
                        // the project without a file path as before.
                        ProjectServices.CurrentProject.FilePath = projectDefault;
                        SaveFileDialog saveFileDialog = new SaveFileDialog();
                        saveFileDialog.Filter = string.Format("{0} Project Files ({1})|{1}", Application.ProductName, "*.prj");
                        saveFileDialog.FileName = Path.GetFileName(ProjectServices.CurrentProjectFilePath);
                        // Only a confirmed file name leads to the save, the cleared dirty flag,
                        // the recent-file entry and the build, in that order.
                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            ProjectServices.SaveAsProject(saveFileDialog.FileName);
                            FormSingleton.MainForm.IsDirty = false;
                            RecentFiles.AddRecentFile(saveFileDialog.FileName);
                            ProjectServices.BuildProject();
                        }
                        else
                        {
                            ProjectServices.CurrentProject.FilePath = string.Empty;
                        }
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                // For a modified project that already has a file, answering No returns without
                // saving or building.
                if (FormSingleton.MainForm.IsDirty)
                {
                    string message = ProjectServices.CurrentProjectFilePath + " is modified, Save?";
                    if (MessageBoxEx.Show(FormSingleton.MainForm, message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        SaveCommand save = new SaveCommand();
                        save.Run();
                        ProjectServices.BuildProject();
                    }
                    return;
                }
                // A clean project that has a path is still saved again before the build.
                var SaveComma = new SaveCommand();
                SaveComma.Run();
                ProjectServices.BuildProject();
            }
            else
            {
                string message = "Project is empty!";
                MessageBoxEx.Show(FormSingleton.MainForm, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads the binary at the current project path, then checks section lengths and project
        /// rules. On a rule failure it stops the progress display, shows the error message and
        /// returns false. A section length failure returns false without showing a message here.
        /// </summary>
        private bool VerifyData()
        {
            NY1BinFile binFile = new NY1BinFile(ProjectServices.CurrentProjectFilePath);
            NY1ProjectFile projectFile = binFile.ProjectFile;
            NY1VerifyProject verifyProject = new NY1VerifyProject();
            string errorMessage = string.Empty;
            if (!ProjectServices.CheckOverSectionLength())
            {
                return false;
            }
            if (!verifyProject.Verify(projectFile, out errorMessage))
            {
                FormSingleton.MainForm.EndProgress();
                MessageBox.Show(errorMessage, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public override bool IsEnabled
        {
            get
            {
                return !ProjectServices.IsNullProject;
            }
        }
    }
}
