/*
 * Opens the memory dialog, generates a memory code section from the chip, the project directory
 * and the SPI0, SPI1 and UDR file paths, and places that section in the source. ReplaceSection
 * decides placement against any existing SPI file section, which is always removed or replaced.
 */
using Quaneno.QCode.Refactor;
using Antlr4.Runtime;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Memory;
using Quaneno.QCode.Wpf.ViewModel.Memory;
using Quaneno.Util;
using Quaneno.QCode.Wpf.Command.Memory.CodeGenerator;
using Quaneno.QCode.Wpf.Command.SPIFile.CodeGenerator;

namespace Quaneno.QCode.Wpf.Command
{
    class MemoryCommand_NX1EF : SectionCommand
    {
        public override void Run()
        {
            var viewModel = new MemoryViewModel(CurrentProject);
            // Cancelling leaves the source unchanged.
            if (!ShowDialog<MemoryWindow>(viewModel))
            {
                return;
            }

            var codegen = new MemoryCodegen()
            {
                Chip = CurrentProject.CurrentChip,
                Directory = CurrentProject.Directory,
                SPI0 = viewModel.SPI0.FilePath,
                SPI1 = viewModel.SPI1.FilePath,
                UDR = viewModel.UDR.FilePath
            };

            // The generated section is placed through the static helper below, not the plain
            // layout replace.
            ReplaceSection(codegen.Generate());
        }

        /// <summary>
        /// There are four cases. With no SPI file section, the section is simply replaced. With an
        /// SPI section but no memory section, the new section takes the SPI section's place. With
        /// both present, the one lower in the document is handled first: if SPI starts below
        /// memory, SPI is removed and then memory replaced.
        /// </summary>
        public static void ReplaceSection(CodeSection section)
        {
            CodeSection spifile;
            if (RefactoringService.FindSection(SPIFileCodeGen.SectionName, out spifile))
            {
                CodeSection self;
                if (RefactoringService.FindSection(section.Name, out self))
                {
                    if (spifile.StartLocation.Line > self.StartLocation.Line)
                    {
                        LayoutManager.RemoveSection(SPIFileCodeGen.SectionName);
                        LayoutManager.ReplaceSection(section);
                    }
                    else
                    {
                        LayoutManager.ReplaceSection(section);
                        LayoutManager.RemoveSection(SPIFileCodeGen.SectionName);
                    }
                }
                else
                {
                    LayoutManager.ReplaceSection(SPIFileCodeGen.SectionName, section);
                }
            }
            else
            {
                LayoutManager.ReplaceSection(section);
            }
        }
    }
}
