/*
 * Lets the user choose the voice-recognition file and whether it is stored inside the SPI0 flash
 * file, then regenerates the affected code. Run fills the dialog from the project. When the SPI
 * file already carries a VR file, it uses that file's path and adapt flag instead. Depending on
 * what changed, Run writes the VR file into the SPI file or removes it. It then replaces the VR
 * section alone, or together with a regenerated memory section. CreatSection builds the VR section
 * and ReplaceSections applies several sections at once.
 */
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Command.Memory.CodeGenerator;
using Quaneno.QCode.Wpf.Command.VR;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View.VR;
using Quaneno.QCode.Wpf.ViewModel.VR;
using System.Collections.Generic;
using CodeSection = Quaneno.CodeDom.QCode.CodeSection;

namespace Quaneno.QCode.Wpf.Command
{
    class VRFileCommand : SectionCommand
    {
        public override void Run()
        {
            bool fromFile = FileService.GetSpiVRPath(this.CurrentProject.Memory.SPI0.FilePath, out var vrPath, out bool adapt);

            VRFileViewModel vm = new VRFileViewModel()
            {
                SupportExternalVR = this.CurrentProject.CurrentChip.QuadMode,
                InitDirectory = ApplicationSetting.VRFileDirectory,
                CurrentChip = this.CurrentProject.CurrentChip,
                RAMSaving = this.CurrentProject.VR.RAMSaving,
                Adapt = fromFile ? adapt : this.CurrentProject.VR.Adapt,
                SPIPath = this.CurrentProject.Memory.SPI0.FilePath,
                ExternalVR = fromFile,
                FilePath = fromFile ? vrPath : this.CurrentProject.VR.File,
                Filter = "(*.cvr)|*.cvr",
                SpiFileFilter = NX1SpiFileCommand.Filter,
                TagCount = this.CurrentProject.VR.TagCount,
                Applcation = this.CurrentProject.VR.Applcation,
            };

            if (!ShowDialog<VRFileWindow>(vm, true))
                return;

            // The chosen directory is remembered only when the dialog is confirmed.
            ApplicationSetting.VRFileDirectory = vm.InitDirectory;

            if (vm.ExternalVR)
            {
                bool sameSpi = string.Compare(this.CurrentProject.Memory.SPI0.FilePath, vm.SPIPath, true) == 0;
                bool sameVR = string.Compare(vrPath, vm.FilePath, true) == 0;

                // When the SPI path and the VR path match the previous ones (ignoring case) and
                // the adapt flag is unchanged, the SPI file is left as it is. Only the VR section
                // is rebuilt.
                if (sameSpi && sameVR && adapt == vm.Adapt)
                {
                    LayoutManager.ReplaceSection(VRCodeGenerator.SectionName, CreatSection(vm));
                }
                else
                {
                    // If adding the VR file to the SPI file fails, no code is changed. When the
                    // SPI path changed, the memory section must also be rebuilt with the new SPI0
                    // path, so both sections go through ReplaceSections in one batch.
                    if (FileService.AddVrFileToSpiFile(vm.SPIPath, new List<string>() { vm.FilePath }, vm.Adapt))
                    {
                        if (sameSpi)
                        {
                            LayoutManager.ReplaceSection(VRCodeGenerator.SectionName, CreatSection(vm));
                        }
                        else
                        {
                            MemoryCodegen generator = new MemoryCodegen()
                            {
                                Chip = this.CurrentProject.CurrentChip,
                                Directory = this.CurrentProject.Directory,
                                SPI0 = vm.SPIPath,
                                SPI1 = this.CurrentProject.Memory.SPI1.FilePath,
                                UDR = this.CurrentProject.Memory.UDR.FilePath,
                                AlignmentCheck = this.CurrentProject.Memory.AlignmentCheck,
                            };

                            ReplaceSections(generator.Generate(), CreatSection(vm));
                        }
                    }
                }
            }
            else
            {
                // Turning the external option off removes the VR file from the SPI file picked in
                // the dialog, and then the VR section is rebuilt.
                FileService.RemoveVrFileFromSpiFile(vm.SPIPath);
                LayoutManager.ReplaceSection(VRCodeGenerator.SectionName, CreatSection(vm));
            }
        }
        private CodeSection CreatSection(VRFileViewModel vm)
        {
            return new VRCodeGenerator()
            {
                Chip = this.CurrentProject.CurrentChip,
                Directory = this.CurrentProject.Directory,
                ComboTimeout = this.CurrentProject.VR.ComboTimeout,
                Extend = this.CurrentProject.VR.Extend,
                Combos = this.CurrentProject.VR.Combos,
                States = this.CurrentProject.VR.States,
                VRFile = vm.FilePath,
                FlashFile = vm.SPIPath,
                Adapt = vm.Adapt,
                Application = vm.Applcation,
                TagCount = vm.TagCount
            }.Generate();
        }
        /// <summary>
        /// Each section replaces the existing section of the same name, or is appended at the end
        /// if none is found. All changes are applied by a single ComplexReplace call.
        /// </summary>
        private void ReplaceSections(params CodeSection[] array)
        {
            List<IComplexReplaceItem> items = new List<IComplexReplaceItem>();

            foreach (CodeSection section in array)
            {
                if (RefactoringService.FindSection(section.Name, out var orgSection))
                {
                    items.Add(new ReplaceCodeItem(orgSection, section));
                }
                else
                {
                    items.Add(new InsertCodeEndItem(section));
                }
            }

            LayoutManager.ComplexReplace(items);
        }
    }
}
