/*
 * Builds the "SPI Flash" code section. Each non-blank SPI0 or SPI1 path becomes a file-name
 * assignment relative to Directory, and a non-empty AlignmentCheck becomes a raw snippet
 * assignment. Set Directory and the other properties before calling Generate.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using System;

namespace Quaneno.QCode.Wpf.Command.SPIFile.CodeGenerator
{
    internal class SPIFileCodeGen
    {
        public static string SectionName => "SPI Flash";


        public string Directory { get; set; }

        public string SPI0 { get; set; }

        public string SPI1 { get; set; }

        public string AlignmentCheck { get; set; }


        /// <summary>
        /// Statements are added in the fixed order SPI0_File, SPI1_File, Alignment_Check, so the
        /// section can come back empty. The paths are skipped when blank, but AlignmentCheck is
        /// skipped only when null or empty, so a whitespace-only value is still written.
        /// </summary>
        public CodeSection Generate()
        {
            var section = Quaneno.QCode.Refactor.CodeGenerator.CreateSection(SectionName);
            
            if (!string.IsNullOrWhiteSpace(SPI0))
            {
                section.Statements.Add(new CodeVariableAssignStatement("SPI0_File", CreateFile(SPI0)));
            }

            if (!string.IsNullOrWhiteSpace(SPI1))
            {
                section.Statements.Add(new CodeVariableAssignStatement("SPI1_File", CreateFile(SPI1)));
            }

            if ( !String.IsNullOrEmpty(AlignmentCheck) )
            {
                section.Statements.Add(new CodeVariableAssignStatement("Alignment_Check", 
                    new CodeSnippetExpression(AlignmentCheck)));
            }

            return section;
        }


        /// <summary>
        /// Makes the path relative to Directory through QCodeUtil, then wraps it as a file-name
        /// expression.
        /// </summary>
        private CodeExpression CreateFile(string path)
        {
            return new CodeFileNameExpression(new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(path, Directory)));
        }
    }
}
