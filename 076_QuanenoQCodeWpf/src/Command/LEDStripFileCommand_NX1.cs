/*
 * Rebuilds the LED strip section from a file-list dialog. The dialog is loaded with the project's
 * current LED files and the last-used LED directory, and that directory is saved back once the
 * user confirms. Each dialog entry becomes a FileData record with its label, path, colour order
 * text and format. FileCodegen also receives the project directory and the old file list before
 * LEDStripCodegen replaces the section.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Command.LED.Codegen;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.View.LEDStrip;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using Quaneno.Gui;
using Quaneno.QCode.Core.Project;
using Quaneno.Gui.Wpf.Dialog.LEDStrip;

namespace Quaneno.QCode.Wpf.Command
{
    class LEDStripFileCommand_NX1 : SectionCommand
    {
        public static string SectionName => "LED Strip";
        public override void Run()
        {
            LEDStripFileViewModel viewModel = new LEDStripFileViewModel();
            viewModel.File.InitialDirectory = ApplicationSetting.LEDFileDirectory;
            viewModel.Load(CurrentProject.LEDStrip.Files);
            // Cancel returns before the directory setting or the section is touched.
            if (!ShowDialog<LEDStripFileWindow>(viewModel)) return;
            ApplicationSetting.LEDFileDirectory = viewModel.File.InitialDirectory;
            FileCodegen gen = new FileCodegen() { Directory = CurrentProject.Directory, OldFiles = CurrentProject.LEDStrip.Files };


            foreach (var item in viewModel.Files)
            {
                // The dialog's mode enum is mapped onto the core enum: RandomBit and ParallelBit
                // keep their names, and every other mode becomes Static.
                gen.Files.Add(new FileData()
                {
                    Label = item.Label,
                    Path = item.FilePath,
                    RGB = $"{item.ColorOrder}",
                    Format = item.Mode == Gui.Wpf.Dialog.LEDStrip.LEDStripMode.RandomBit ? Core.LEDStripMode.RandomBit : item.Mode == Gui.Wpf.Dialog.LEDStrip.LEDStripMode.ParallelBit ? Core.LEDStripMode.ParallelBit : Core.LEDStripMode.Static
                });
            }

         
            LEDStripCodegen.ReplaceSection(gen);


        }
    }
}
