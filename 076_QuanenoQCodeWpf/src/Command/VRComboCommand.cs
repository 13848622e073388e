/*
 * Edits voice-command combos, where a key is bound to a sequence of two or three recognition
 * groups, and writes the result back into the code. Run picks the VR file: the one tied to the
 * SPI0 flash file if there is one, else the project's own. It then checks that the file exists, is
 * allowed for the chip and parses, and that there are at least two groups to combine. After the
 * dialog, CreatSection turns the combos into a VR code section that replaces the existing one or
 * is appended. VRStateCommand.GetPathItems updates the path sections edited in the same dialog,
 * and all changes go in one ComplexReplace batch.
 */
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.VR;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View.VR;
using Quaneno.QCode.Wpf.ViewModel.VR;
using System.Collections.Generic;
using System.IO;
using CodeSection = Quaneno.CodeDom.QCode.CodeSection;

namespace Quaneno.QCode.Wpf.Command
{
    class VRComboCommand : SectionCommand
    {
        public override void Run()
        {
            bool isExternalVR = FileService.GetSpiVRPath(this.CurrentProject.Memory.SPI0.FilePath, out var vrPath, out bool adapt);

            if (!isExternalVR)
                vrPath = this.CurrentProject.VR.File;    //使用內建語音命令

            if (string.IsNullOrEmpty(vrPath) || !File.Exists(vrPath))
            {
                MessageService.Show("M0056");
                return;
            }

            // Chips listed in VRCodeGenerator.LockChip are turned away only when the built-in VR
            // file would be used. An external VR file tied to the SPI file skips this check.
            if (!isExternalVR && VRCodeGenerator.LockChip.Contains(this.CurrentProject.CurrentChip.ChipType))
            {
                MessageService.Show("M0099");
                return;
            }

            VRDataBase vrDB = new VRDataBase(vrPath);

            if (!vrDB.IsLegal)
            {
                MessageService.Show("M0057");
                return;
            }

            // The voice tag group counts as one extra group when an application is set. For
            // example, one database group plus a voice tag group gives 2 and passes, while a
            // single database group with no application gives 1 and is rejected.
            if (vrDB.Groups.Count + (this.CurrentProject.VR.Applcation == VR_Applcation.None ? 0 : 1) < 2)
            {
                MessageService.Show("M0058");
                return;
            }

            VoiceTagGroup voiceTagGroup = this.CurrentProject.VR.Applcation == VR_Applcation.None ? null : new VoiceTagGroup(this.CurrentProject.VR.Applcation, this.CurrentProject.VR.TagCount);

            VRComboViewModel vm = new VRComboViewModel(vrDB, voiceTagGroup, this.CurrentProject.VR.Combos)
            {
                Pathes = this.CurrentProject.Pathes,
                Background1s = this.CurrentProject.Background1s,
                Background2s = this.CurrentProject.Background2s,
                Background3s = this.CurrentProject.Background3s,
                Timeout = this.CurrentProject.VR.ComboTimeout,
                Extend = this.CurrentProject.VR.Extend
            };

            if (!ShowDialog<VRComboWindow>(vm, true))
                return;

            // An empty combo list leaves the code untouched, even though the dialog was confirmed.
            if (vm.Items.Count < 1)
                return;

            List<IComplexReplaceItem> items = new List<IComplexReplaceItem>();
            CodeSection section = CreatSection(vm, vrDB.Groups, voiceTagGroup);

            if (RefactoringService.FindSection(VRCodeGenerator.SectionName, out var orgSection))
            {
                items.Add(new ReplaceCodeItem(orgSection, section));
            }
            else
            {
                items.Add(new InsertCodeEndItem(section));
            }

            if (vm.PathModel.Foreground != null)
                items.AddRange(VRStateCommand.GetPathItems("Path", vm.PathModel.Foreground, this.CurrentProject.Pathes));

            if (vm.PathModel.Background1 != null)
                items.AddRange(VRStateCommand.GetPathItems("Background1", vm.PathModel.Background1, this.CurrentProject.Background1s));

            if (vm.PathModel.Background2 != null)
                items.AddRange(VRStateCommand.GetPathItems("Background2", vm.PathModel.Background2, this.CurrentProject.Background2s));

            if (vm.PathModel.Background3 != null)
                items.AddRange(VRStateCommand.GetPathItems("Background3", vm.PathModel.Background3, this.CurrentProject.Background3s));

            LayoutManager.ComplexReplace(items);
        }
        private CodeSection CreatSection(VRComboViewModel vm, IList<VRGroup> groups, VoiceTagGroup vt)
        {
            VRCodeGenerator generator = new VRCodeGenerator()
            {
                Chip = this.CurrentProject.CurrentChip,
                Directory = this.CurrentProject.Directory,
                VRFile = this.CurrentProject.VR.File,
                FlashFile = this.CurrentProject.Memory.SPI0.FilePath,
                Adapt = this.CurrentProject.VR.Adapt,
                Application = this.CurrentProject.VR.Applcation,
                TagCount = this.CurrentProject.VR.TagCount,
                States = this.CurrentProject.VR.States,
                VTGState = this.CurrentProject.VR.VTGState,
                ComboTimeout = vm.Timeout,
                Extend = vm.Extend,
            };

            // Groups are stored as numbers. The voice tag group becomes -1 and a database group
            // becomes its 1-based position, so with groups A, B, C a combo of B then C is stored
            // as 2, 3. A group missing from the list gets 0, since IndexOf returns -1. The third
            // group is added only when it is not VRGroup.Null.
            for (int i = 0; i < vm.Items.Count; i++)
            {
                ComboGroupModel model = vm.Items[i];
                VRComboItem combo = new VRComboItem() { Key = model.Key };

                combo.Groups.Add(model.Group1 == vt ? -1 : groups.IndexOf(model.Group1) + 1);
                combo.Groups.Add(model.Group2 == vt ? -1 : groups.IndexOf(model.Group2) + 1);

                if (model.Group3 != VRGroup.Null)
                    combo.Groups.Add(model.Group3 == vt ? -1 : groups.IndexOf(model.Group3) + 1);

                generator.Combos.Add(combo);

                foreach (var item in model.GetData())
                {
                    // Each labelled row of the combo's grid becomes a state whose paths are the
                    // row's values, in order.
                    State<string> state = new State<string>() { Name = item.Label };
                    state.Pathes.AddRange(item.Values);
                    combo.States.Add(state);
                }
            }

            return generator.Generate();
        }
    }
}
