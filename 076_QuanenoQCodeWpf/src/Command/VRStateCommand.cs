/*
 * Lets the user assign state paths to each voice-recognition group and writes them back as code.
 * Run loads the VR file: the one tied to the SPI0 file, else the project's own. It builds one grid
 * editor per database group, plus one for the voice tag group when an application is set, and
 * shows them in a mark-state dialog. On confirmation, CreatSection turns the grids into numbered
 * state items for a VR code section, which replaces the existing section or is appended.
 * GetPathItems updates the Path and Background sections in the same ComplexReplace batch, and is
 * public so the combo command uses it too.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Command.VR;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using System.Collections.Generic;
using System.IO;
using CodeSection = Quaneno.CodeDom.QCode.CodeSection;

namespace Quaneno.QCode.Wpf.Command
{
    class VRStateCommand : SectionCommand
    {
        public override void Run()
        {
            if (!FileService.GetSpiVRPath(this.CurrentProject.Memory.SPI0.FilePath, out var vrPath, out bool adapt))
                vrPath = this.CurrentProject.VR.File;    //使用內建語音命令

            if (string.IsNullOrEmpty(vrPath) || !File.Exists(vrPath))
            {
                MessageService.Show("M0056");
                return;
            }

            VRDataBase vrDB = new VRDataBase(vrPath);

            if (!vrDB.IsLegal)
            {
                MessageService.Show("M0057");
                return;
            }

            VoiceTagGroup voiceTagGroup = this.CurrentProject.VR.Applcation == VR_Applcation.None ? null : new VoiceTagGroup(this.CurrentProject.VR.Applcation, this.CurrentProject.VR.TagCount);

            MarkStateViewModel vm = new MarkStateViewModel(CreateEditorViewModel(vrDB, voiceTagGroup))
            {
                SelectedTabIndex = 0,
                ReservePaths = new List<string>() { "PowerOn" },
                Pathes = this.CurrentProject.Pathes,
                Background1s = this.CurrentProject.Background1s,
                Background2s = this.CurrentProject.Background2s,
                Background3s = this.CurrentProject.Background3s,
            };
            
            vm.PathModel.DefaultName = PresetPath;

            if (!ShowDialog<MarkStateWindow>(vm, true))
                return;

            // With no grid items, nothing is written.
            if (vm.Items.Count < 1)
                return;

            List<IComplexReplaceItem> items = new List<IComplexReplaceItem>();
            CodeSection section = CreatSection(vm);

            if (RefactoringService.FindSection(VRCodeGenerator.SectionName, out var orgSection))
            {
                items.Add(new ReplaceCodeItem(orgSection, section));
            }
            else
            {

                items.Add(new InsertCodeEndItem(section));
            }

            if (vm.PathModel.Foreground != null)
                items.AddRange(GetPathItems("Path", vm.PathModel.Foreground, this.CurrentProject.Pathes));

            if (vm.PathModel.Background1 != null)
                items.AddRange(GetPathItems("Background1", vm.PathModel.Background1, this.CurrentProject.Background1s));

            if (vm.PathModel.Background2 != null)
                items.AddRange(GetPathItems("Background2", vm.PathModel.Background2, this.CurrentProject.Background2s));

            if (vm.PathModel.Background3 != null)
                items.AddRange(GetPathItems("Background3", vm.PathModel.Background3, this.CurrentProject.Background3s));

            LayoutManager.ComplexReplace(items);
        }
        private EditorViewModel[] CreateEditorViewModel(VRDataBase dataBase, VoiceTagGroup voiceTagGroup)
        {
            List<EditorViewModel> viewModels = new List<EditorViewModel>();
            // One copyCells list is shared by all editors, so every grid holds a reference to the
            // same list.
            List<CopyCell> copyCells = new List<CopyCell>();

            // If the file does not parse, no database editors are made and only the voice tag
            // editor, if any, is returned.
            if (dataBase.IsLegal)
            {
                //讀取語音命令檔設定值
                foreach (VRGroup group in dataBase.Groups)
                {
                    List<string> source = new List<string>();

                    foreach (string s in group.Commands)
                        source.Add(s);

                    viewModels.Add(new EditorViewModel(source)
                    {
                        Label = group.GroupName,
                        PresetName = group.Label ?? "",
                        PresetPath = PresetPath,
                        CopyCells = copyCells,
                    });
                }

                //讀取儲存格式態
                foreach (VrStateItem item in this.CurrentProject.VR.States)
                {
                    // Saved state keys are 1-based, matching the Key = i + 1 numbering in
                    // CreatSection, so key 1 loads into the first group's editor. Keys outside 1
                    // to the group count are ignored.
                    int index = item.Key - 1;

                    if (index > -1 && index < viewModels.Count)
                        viewModels[index].Load(item.States);
                }
            }

            //統整語音命令分群
            if (voiceTagGroup != null)
            {
                List<string> source = new List<string>();

                foreach (string s in voiceTagGroup.Commands)
                    source.Add(s);

                var editorItem = new EditorViewModel(source)
                {
                    Label = voiceTagGroup.GroupName,
                    PresetName = voiceTagGroup.Label ?? "",
                    PresetPath = PresetPath,
                    CopyCells = copyCells,
                };

                // The voice tag editor is added after all database groups. It loads its states
                // from VTGState rather than from the numbered States list.
                editorItem.Load(this.CurrentProject.VR.VTGState);

                viewModels.Add(editorItem);
            }

            return viewModels.ToArray();
        }
        private CodeSection CreatSection(MarkStateViewModel vm)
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
                ComboTimeout = this.CurrentProject.VR.ComboTimeout,
                Extend = this.CurrentProject.VR.Extend,
                Combos = this.CurrentProject.VR.Combos,
            };

            // Items are numbered from 1 in grid order, so the third grid becomes Key 3. Each row's
            // label becomes a state name and its values become that state's paths, in order.
            for (int i = 0; i < vm.Items.Count; i++)
            {
                VrStateItem item = new VrStateItem() { Key = i + 1 };

                foreach (var state in vm.Items[i].GetData())
                {

                    State<string> newState = new State<string>() { Name = state.Label };

                    foreach (string v in state.Values)
                    {
                        newState.Pathes.Add(v);
                    }

                    item.States.Add(newState);
                }

                generator.States.Add(item);
            }

            return generator.Generate();
        }
        /// <summary>
        /// Builds the edit items that bring a path section in line with the edited paths. If the
        /// named section exists, renamed paths are renamed in place, new paths are appended, and
        /// path statements no longer in the edited list are removed. Reserved paths are never
        /// removed. If the section does not exist, a new section holding one statement per edited
        /// path is inserted at the end. The caller applies the returned items.
        /// </summary>
        public static List<IComplexReplaceItem> GetPathItems(string sectionName, ICollection<QCPath> collection, PathCollection pathCollection)
        {
            List<IComplexReplaceItem> items = new List<IComplexReplaceItem>();

            if (RefactoringService.FindSection(sectionName, out var orgSection))
            {
                //先更改設定檔的路徑名
                List<CodeObject> directs = new List<CodeObject>();
                foreach (QCPath item in collection)
                {
                    if (pathCollection == null)
                        continue;

                    // A rename replaces only the text from the statement's start to start plus the
                    // old name's length on that line, so the rest of the statement stays. A path
                    // that is neither renamed in place nor already in the collection under its new
                    // name gets a new statement.
                    if (item.HasRename && RefactoringService.FindStatmentInSectionByName(orgSection, item.OrgValue, out var location) && location is CodePathStatement statement)
                    {
                        string key = statement.Name;
                        ReplaceTextItem change = new ReplaceTextItem(statement.StartLocation, new CodeLocation(statement.StartLocation.Line, statement.StartLocation.Column + key.Length), item.Value);
                        items.Add(change);
                    }
                    else if (pathCollection[item.Value] == null)
                    {
                        directs.Add(QCode.Refactor.CodeGenerator.CreatePathStatement(item.Value));
                    }
                }

                // All new statements go into one append item, which is added even when the list is
                // empty.
                AppendCodeItem append = new AppendCodeItem(orgSection, directs.ToArray());
                items.Add(append);

                //刪除多餘的路徑設定
                foreach (IPath item in pathCollection)
                {
                    bool hasContinue = false;

                    if (PathCollection.IsReservePath(item.Name))
                    {
                        hasContinue = true;
                        continue;
                    }

                    //狀態編輯區內
                    foreach (QCPath editedPath in collection)
                    {
                        // A path still in the edited list is matched by its old name when renamed,
                        // ignoring case. The rename above already handles that statement, so it
                        // must not be removed here.
                        if (string.Compare(editedPath.HasRename ? editedPath.OrgValue : editedPath.Value, item.Name, true) == 0)
                        {
                            hasContinue = true;
                            break;
                        }
                    }

                    if (hasContinue)
                        continue;

                    //刪除多餘路徑設定
                    if (RefactoringService.FindStatmentInSectionByName(orgSection, item.Name, out var location))
                    {
                        // Only path statements are removed; other statements with that name stay.
                        if (location is CodePathStatement statement)
                        {
                            RemoveCodeEndItem removeCodeEndItem = new RemoveCodeEndItem(location);
                            items.Add(removeCodeEndItem);
                        }
                    }
                }
            }
            else
            {
                orgSection = QCode.Refactor.CodeGenerator.CreateSection(sectionName);

                foreach (QCPath item in collection)
                {
                    orgSection.Statements.Add(QCode.Refactor.CodeGenerator.CreatePathStatement(item.Value));
                }

                items.Add(new InsertCodeEndItem(orgSection));
            }

            return items;
        }

        /// <summary>
        /// Preset path name given to every editor and used as the path model's default name.
        /// </summary>
        private string PresetPath { get; } = "VR";
    }
}
