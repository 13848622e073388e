/*
 * Lets the user choose SPI flash project files for SPI0 and SPI1, then regenerates the "SPI Flash"
 * section from them. Run fills both panes from the project and the saved browse directory, shows
 * the dialog, and returns without changes on cancel.
 */
using Quaneno.Core;
using Quaneno.QCode.Wpf.Command.SPIFile.CodeGenerator;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.SPIFile;
using Quaneno.QCode.Wpf.ViewModel.SPIFile;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1SpiFileCommand : SectionCommand
    {
        #region Implementation of SectionCommand
        /// <summary>
        /// The new modifier hides the base class's static SectionName, so code reading it through
        /// SectionCommand gets the base value.
        /// </summary>
        public new static string SectionName => "SPI Flash";

        public static string Filter => "SPI file (*.spiprj)|*.spiprj";

        public override void Run()
        {
            var vm = new SPIFileViewModel_NX1();
            vm.SPI0.CurrentProject = CurrentProject;
            vm.SPI0.IsEnabled = CurrentProject.CurrentChip.SupportSPI0;
            vm.SPI0.Filter = Filter;
            vm.SPI0.InitDirectory = ApplicationSetting.SpiFileDirectory;
            vm.SPI0.FilePath = CurrentProject.Memory.SPI0.FilePath;

            vm.SPI1.CurrentProject = CurrentProject;
            vm.SPI1.IsEnabled = CurrentProject.CurrentChip.Supports(HardwareFunction.SPI1);
            vm.SPI1.Filter = Filter;
            vm.SPI1.InitDirectory = ApplicationSetting.SpiFileDirectory;
            vm.SPI1.FilePath = CurrentProject.Memory.SPI1.FilePath;
            if (!ShowDialog<SPIFileWindow_NX1>(vm)) return;
            // Only SPI0's browse directory is saved back; AlignmentCheck in the generated section
            // comes from the project, not the dialog.
            ApplicationSetting.SpiFileDirectory= vm.SPI0.InitDirectory;
            LayoutManager.ReplaceSection(new SPIFileCodeGen
            {
                Directory = CurrentProject.Directory,
                SPI0 = vm.SPI0.FilePath,
                SPI1 = vm.SPI1.FilePath ,
                AlignmentCheck = CurrentProject.Memory.AlignmentCheck
            }.Generate());
        }

        #endregion
    }
}
