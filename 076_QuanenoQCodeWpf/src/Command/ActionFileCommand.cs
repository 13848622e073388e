/*
 * Lets the user edit the project's labeled action files in a dialog and writes the result back as
 * a section of code. Each action file of the current project becomes a file model in the dialog's
 * view model. If the dialog is confirmed, the chosen directory is stored in the application
 * setting. A new section named by SectionName is then built with one file-assignment statement per
 * dialog item, and it replaces the existing section in the layout.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.LabeledFile;

namespace Quaneno.QCode.Wpf.Command
{
    internal class ActionFileCommand : SectionCommand
    {
        public static string SectionName => "Action File";

        public override void Run()
        {
            LabeledFileWindowViewModel vm = new LabeledFileWindowViewModel
            {
                Title = SectionName,
                DefaultLabelPrefix = "VIO",
                FileFilter = "Action File(*.vio)|*.vio",
                InvokeTool = Tools.ToolId.QVisio_A,
                InitialDirectory = global::Quaneno.QCode.ApplicationSetting.ActionFileDirectory,
                Icon = "/Quaneno.QCode.Wpf;component/Resource/Image/Menu/QVisio.png"
            };

            foreach (IQCodeFile item in this.CurrentProject.ActionFiles)
            {
                FileModel model = new FileModel
                {
                    Label = item.Label,
                    FileName = item.FullPath,
                    IsMissingFile = (item.FileType != FileType.Missing),
                    Message = (item.FileType != FileType.Missing) ? MessageService.GetMessage(54) : item.FullPath
                };

                vm.Add(model);
            }

            // A false dialog result returns here, so the stored directory and the existing section
            // stay as they were.
            if (base.ShowDialog<LabeledFileWindow>(vm, true) == false)
                return;

            global::Quaneno.QCode.ApplicationSetting.ActionFileDirectory = vm.InitialDirectory;
            var section = CodeGenerator.CreateSection(SectionName);
            foreach (FileModel item in vm.Items)
            {
                // Paths are written relative to the project directory, not as the absolute paths
                // chosen in the dialog.
                var relativePath = QCodeUtil.GetRelativeFilePath(item.FileName, this.CurrentProject.Directory);
                var stmt = CodeGenerator.CreateFileAssignStatement(item.Label, relativePath);
                section.Statements.Add(stmt);
            }

            // The section is rebuilt only from the dialog items, so an item removed in the dialog
            // drops out of the code.
            LayoutManager.ReplaceSection(SectionName, section);
        }
    }
}
