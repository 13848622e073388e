/*
 * Edits a single SPI flash file path in a dialog and rebuilds the "SPI Flash" section from
 * scratch. The section gets a file-name statement with the path made relative to the project
 * folder when a path was chosen. It gets an Alignment_Check assignment when the project has one,
 * so the section can end up empty.
 */
using Quaneno.QCode.Parser;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.SPIFile;
using Quaneno.QCode.Wpf.View.SPIFile;
using System;
using Quaneno.CodeDom.QCode;
using System.IO;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY6SpiFileCommand : SectionCommand
    {

        public new static string SectionName = "SPI Flash";

        public static string Filter => "SPI file (*.spiprj)|*.spiprj";

        public override void Run()
        {
            var vm = new SPIFileViewModel()
            {
                CurrentProject = CurrentProject,
                InitDirectory = ApplicationSetting.SpiFileDirectory,
                FilePath = CurrentProject!.Memory.SPI0.FilePath,
                Filter = Filter
            };
            if (!ShowDialog<SPIFileWindow>(vm, true))
            {
                return;
            }
            ApplicationSetting.SpiFileDirectory = vm.InitDirectory;

            var section = Refactor.CodeGenerator.CreateSection(SectionName);

            if (!string.IsNullOrWhiteSpace(vm.FilePath))
            {
                // The path is made relative to the project directory and then emitted as a raw
                // snippet inside the file-name expression.
                var expstate = new CodeFileNameExpression(new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(vm.FilePath, CurrentProject.Directory)));
                var state = new CodeExpressionStatement(expstate);
                section.Statements.Add(state);
            }
            // The alignment value comes from the project, not from the dialog, and is emitted as
            // raw text.
            if (!string.IsNullOrEmpty(CurrentProject.Memory.AlignmentCheck))
            {
                section.Statements.Add(new CodeVariableAssignStatement("Alignment_Check",
                    new CodeSnippetExpression(CurrentProject.Memory.AlignmentCheck)));
            }

            LayoutManager.ReplaceSection(SectionName, section);
        }

    }
}
