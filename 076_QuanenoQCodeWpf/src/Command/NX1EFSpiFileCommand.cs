/*
 * Edits the two SPI flash file paths of a project in one dialog and then rewrites the "SPI Flash"
 * section from the chosen paths. Each SPI channel in the view model is filled from the project and
 * the shared settings, and enabled only if the chip supports it. After the dialog is accepted, the
 * browsed folder is remembered and a code generator builds the replacement section.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.SPIFile;
using Quaneno.QCode.Wpf.View.SPIFile;
using System;
using Quaneno.CodeDom.QCode;
using System.IO;
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1EFSpiFileCommand : SectionCommand
    {

        public static new string SectionName => "SPI Flash";

        public static string Filter => "SPI file (*.spiprj)|*.spiprj";

        public override void Run()
        {
            var vm = new SPIFileViewModel_NX1();
            vm.SPI0.CurrentProject = CurrentProject;
            // The base Execute sets CurrentProject just before Run, and only when the project has
            // a chip, so the null-forgiving accesses hold here.
            vm.SPI0.IsEnabled = CurrentProject!.CurrentChip!.SupportSPI0;
            vm.SPI0.Filter = Filter;
            vm.SPI0.InitDirectory = ApplicationSetting.SpiFileDirectory;
            vm.SPI0.FilePath = CurrentProject.Memory.SPI0.FilePath;

            vm.SPI1.CurrentProject = CurrentProject;
            vm.SPI1.IsEnabled = CurrentProject.CurrentChip.Supports(HardwareFunction.SPI1);
            vm.SPI1.Filter = Filter;
            vm.SPI1.InitDirectory = ApplicationSetting.SpiFileDirectory;
            vm.SPI1.FilePath = CurrentProject.Memory.SPI1.FilePath;

            if (!ShowDialog<SPIFileWindow_NX1>(vm, true))
            {
                return;
            }
            // Only SPI0's folder is written back to the shared setting.
            ApplicationSetting.SpiFileDirectory = vm.SPI0.InitDirectory;
            LayoutManager.ReplaceSection(new Command.SPIFile.CodeGenerator.SPIFileCodeGen()
            {
                Directory = CurrentProject.Directory,
                SPI0 = vm.SPI0.FilePath,
                SPI1 = vm.SPI1.FilePath,
                AlignmentCheck = CurrentProject.Memory.AlignmentCheck
            }.Generate());
        }
    }
}
