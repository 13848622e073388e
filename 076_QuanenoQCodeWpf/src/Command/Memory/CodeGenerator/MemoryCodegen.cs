/*
 * Builds fresh sections of file assignments for memory images. Generate creates a "Memory" section
 * with SPI0, SPI1, an optional UDisk file and an alignment setting; GenerateSPIFlash creates a
 * "SPI Flash" section with just the two SPI files. Both turn paths into file expressions relative
 * to Directory, so Directory and, for Generate, Chip must be set first.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;

namespace Quaneno.QCode.Wpf.Command.Memory.CodeGenerator
{
    class MemoryCodegen
    {
        public static string SectionName { get { return "Memory"; } }
        public ChipBody Chip { get; set; }
        /// <summary>
        /// 顶层文件夹，用于计算 SPI_File路径
        /// </summary>
        public string Directory { get; set; }
        public string SPI0 { get; set; }
        public string SPI1 { get; set; }
        /// <summary>
        /// UDisk
        /// </summary>
        public string UDR { get; set; }
        public string AlignmentCheck { get; set; }

        public CodeSection Generate()
        {
            var section = Quaneno.QCode.Refactor.CodeGenerator.CreateSection(SectionName);
            if (!string.IsNullOrWhiteSpace(SPI0))
            {
                section.Statements.Add(new CodeVariableAssignStatement(Tokens_Memory.SPI0_File, CreateFile(SPI0)));
            }
            if (!string.IsNullOrWhiteSpace(SPI1))
            {
                section.Statements.Add(new CodeVariableAssignStatement(Tokens_Memory.SPI1_File, CreateFile(SPI1)));
            }
            // The UDR file is added only when the chip supports USB_PDisk and UDR is not null or
            // empty.
            if (Chip.Supports(QCodeFunction.USB_PDisk) && !string.IsNullOrEmpty(UDR))
            {
                section.Statements.Add(new CodeVariableAssignStatement(Tokens_Memory.UDR_File, CreateFile(UDR)));
            }
            if (!string.IsNullOrEmpty(AlignmentCheck))
            {
                // AlignmentCheck goes in as a raw snippet under the fixed name "Alignment_Check",
                // so its text is written unchanged.
                section.Statements.Add(new CodeVariableAssignStatement("Alignment_Check", new CodeSnippetExpression(AlignmentCheck)));
            }
            return section;
        }

        /// <summary>
        /// Unlike Generate, this never looks at Chip, UDR or AlignmentCheck.
        /// </summary>
        public CodeSection GenerateSPIFlash()
        {
            var section = Quaneno.QCode.Refactor.CodeGenerator.CreateSection("SPI Flash");
            if (!string.IsNullOrWhiteSpace(SPI0))
            {
                section.Statements.Add(new CodeVariableAssignStatement(Tokens_Memory.SPI0_File, CreateFile(SPI0)));
            }
            if (!string.IsNullOrWhiteSpace(SPI1))
            {
                section.Statements.Add(new CodeVariableAssignStatement(Tokens_Memory.SPI1_File, CreateFile(SPI1)));
            }
            return section;
        }


        private CodeExpression CreateFile(string path)
        {
            // The relative path goes in as a raw snippet wrapped in a file name expression.
            return new CodeFileNameExpression(new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(path, Directory)));
        }
    }
}
