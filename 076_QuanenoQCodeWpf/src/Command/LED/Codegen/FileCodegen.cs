/*
 * Writes file assignment statements into the LED strip section: Codegen first removes statements
 * named by the labels in OldFiles, then adds one statement per entry in Files with its path made
 * relative to Directory.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    class FileCodegen : ILEDStripCodegen
    {
        public string Directory { get; set; }
        public IList<FileData> Files { get; } = new List<FileData>();
        public IList<IQCodeFile> OldFiles { get; set; }

        public void Codegen(CodeSection section)
        {
            // OldFiles must be set before Codegen runs, since the loop reads it directly.
            foreach (var oldItem in OldFiles)
            {
                if (RefactoringService.FindStatmentInSectionByName(section, oldItem.Label, out var result))
                {
                    section.Statements.Remove(result);
                }
            }
            for (int i = 0; i < Files.Count; i++)
            {
                var file = QCodeUtil.GetRelativeFilePath(Files[i].Path, Directory);
                // Entries whose relative path comes back empty are skipped and get no statement.
                if (string.IsNullOrEmpty(file))
                    continue;
                // Each statement carries the color order and format as extra "/name=value"
                // options.
                section.Statements.Add(CodeGenerator.CreateFileAssignStatement(Files[i].Label, file,
                    $"/{Tokens_LEDStrip.ColorOrder}={Files[i].RGB}",
                    $"/{Tokens_LEDStrip.Format}={Files[i].Format.GetDescription()}"));
            }
        }
    }

    class FileData
    {
        public string Label { get; set; }
        public string Path { get; set; }
        public string RGB { get; set; }
        public LEDStripMode Format { get; set; }
    }
}
