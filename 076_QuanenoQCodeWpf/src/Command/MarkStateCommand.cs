/*
 * Builds the mark-state dialog for a chip-specific command and turns the user's edits into one
 * batch of code-layout edits. Subclasses supply the view model through CreateViewModel, usually by
 * combining the Create*Mark helpers. Each helper lists the mark or channel names the current chip
 * allows and loads the project's saved values into it. After the dialog is confirmed, Run collects
 * replace, insert, append and remove items into one list. It collects them first from the mark
 * editors and then from the path sections, and hands the whole list to
 * LayoutManager.ComplexReplace.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Data;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command {
    /// <summary>
    /// Base for the chip-specific mark-state commands; subclasses decide which editor tabs exist
    /// and which one opens first.
    /// </summary>
    abstract class MarkStateCommand : SectionCommand {
        protected abstract MarkStateViewModel CreateViewModel();

        /// <summary>
        /// Lists the wave marks from M1 up to the lower of the largest mark found in the project's
        /// voice files and the chip's MaximumWaveMark; for example, a file maximum of 5 with a chip
        /// limit of 3 gives M1, M2, M3. A maximum of 0 gives an empty list.
        /// </summary>
        protected virtual EditorViewModel CreateWaveMark() {
            int maxMark = GetMaxWaveMark(this.CurrentProject.VoiceFiles.Files);
            List<string> markList = new List<string>();
            for (int i = 1; i <= maxMark && i <= this.CurrentProject.CurrentChip.MaximumWaveMark; i++) {
                markList.Add("M" + i.ToString());
            }
            // Label_Old lets SectionGenerate find and migrate a section saved under the older
            // name.
            EditorViewModel editorVM = new EditorViewModel(markList) {
                Label = "Wave Mark",
                Label_Old = "WaveMark",
                PresetName = "WaveMark",
            };
            editorVM.Load(this.CurrentProject.WaveMarks);
            return editorVM;
        }

        /// <summary>
        /// Returns the largest MaxMark among WaveFile and EncodedFile entries; other file types are
        /// ignored, and an empty list yields 0.
        /// </summary>
        protected int GetMaxWaveMark(IList<IQCodeFile> files) {
            int maxMark = 0;
            foreach (IQCodeFile file in files) {

                WaveFile waveFile = file as WaveFile;
                if (waveFile != null && maxMark < waveFile.MaxMark)
                    maxMark = waveFile.MaxMark;
                else {
                    EncodedFile encodedFile = file as EncodedFile;
                    if (encodedFile != null && maxMark < encodedFile.MaxMark)
                        maxMark = encodedFile.MaxMark;
                }
            }
            return maxMark;
        }

        /// <summary>
        /// A null database counts as a maximum of 0, so the editor then has no mark names; the list
        /// is also capped by the chip's MaximumMelodyMark.
        /// </summary>
        protected EditorViewModel CreateMelodyMark(MelodyDatabase melody) {
            int maxMark = melody == null ? 0 : melody.GetMaxMelodyMark();
            List<string> markList = new List<string>();
            for (int i = 1; i <= maxMark && i <= this.CurrentProject.CurrentChip.MaximumMelodyMark; i++) {
                markList.Add("M" + i.ToString());
            }
            EditorViewModel editorVM = new EditorViewModel(markList) {
                Label = "Melody Mark",
                Label_Old = "MelodyMark",
                PresetName = "MelodyMark",
            };
            editorVM.Load(this.CurrentProject.MelodyMarks);
            return editorVM;
        }

        /// <summary>
        /// One name per channel number the chip reports; for example, channels 0 and 1 become CH0
        /// and CH1.
        /// </summary>
        protected EditorViewModel CreateNoteOn() {
            List<string> noteOnList = new List<string>();
            foreach (int ch in this.CurrentProject.CurrentChip.NoteOn) {
                noteOnList.Add("CH" + ch.ToString());
            }
            EditorViewModel editorVM = new EditorViewModel(noteOnList) {
                Label = "Note On",
                PresetName = "NoteOn"
            };
            editorVM.Load(this.CurrentProject.NoteOnMarks);
            return editorVM;
        }

        /// <summary>
        /// Action marks are named A1 to An and capped by the chip's MaximumActionMark.
        /// </summary>
        protected virtual EditorViewModel CreateActionMark() {
            int maxMark = ActionFile.GetActionFileMaxMark(this.CurrentProject.ActionFiles);
            List<string> actionList = new List<string>();
            for (int i = 1; i <= maxMark && i <= this.CurrentProject.CurrentChip.MaximumActionMark; i++) {
                actionList.Add("A" + i.ToString());
            }
            EditorViewModel editorVM = new EditorViewModel(actionList) {
                Label = "Action Mark",
                PresetName = "ActionMark",
            };
            editorVM.Load(this.CurrentProject.ActionMarks);
            return editorVM;
        }

        /// <summary>
        /// Uses the same action-mark range as CreateActionMark but loads and saves the PWM mark
        /// values.
        /// </summary>
        protected EditorViewModel CreatePWMMark() {
            int maxMark = ActionFile.GetActionFileMaxMark(this.CurrentProject.ActionFiles);
            List<string> actionList = new List<string>();
            for (int i = 1; i <= maxMark && i <= this.CurrentProject.CurrentChip.MaximumActionMark; i++) {
                actionList.Add("A" + i.ToString());
            }
            EditorViewModel editorVM = new EditorViewModel(actionList) {
                Label = "PWM-IO Mark",
                PresetName = "PWMIOMark",
            };
            editorVM.Load(this.CurrentProject.PWMMarks);
            return editorVM;
        }

        /// <summary>
        /// Turns one editor's rows into a code section named by the editor's Label. Each row
        /// becomes an IO state statement whose initializer holds one sub-expression per value, with
        /// the value's text inserted as a raw snippet.
        /// </summary>
        private void SectionGenerate(EditorViewModel model, IList<IComplexReplaceItem> list) {
            CodeSection actionMarkSection = CodeGenerator.CreateSection(model.Label);
            foreach (RowData data in model.GetData()) {
                CodeIOStateStatement state = new CodeIOStateStatement(data.Label);
                CodeExpressionCollection initExp = new CodeExpressionCollection();
                foreach (string value in data.Values) {
                    CodeExpressionCollection expValue = new CodeExpressionCollection();
                    expValue.Add(new CodeSnippetExpression(value));
                    CodeIOStateSubExpression subExp = new CodeIOStateSubExpression(expValue);
                    initExp.Add(subExp);
                }
                // A row with no values gets a statement with no initializer.
                if (initExp.Count > 0) {
                    CodeIOStateExpression exp = new CodeIOStateExpression(initExp);
                    state.Initializer = exp;
                }
                actionMarkSection.Statements.Add(state);
            }

            CodeSection section;
            bool findSection = RefactoringService.FindSection(model.Label, out section);

            CodeSection oldSection = null;
            // Without a Label_Old, the old-name lookup is skipped and only the current label is
            // searched.
            bool findOldSection = !string.IsNullOrWhiteSpace(model.Label_Old) && RefactoringService.FindSection(model.Label_Old, out oldSection);

            // If both sections exist, the current one is rewritten and the old one removed. If
            // only the old one exists, it is replaced in place, which renames it. If neither
            // exists, the new section is added at the end.
            if (findSection && findOldSection) {
                list.Add(new ReplaceCodeItem(section, actionMarkSection));
                list.Add(new RemoveCodeEndItem(oldSection));
            }
            else if (findOldSection)
                list.Add(new ReplaceCodeItem(oldSection, actionMarkSection));
            else if (findSection)
                list.Add(new ReplaceCodeItem(section, actionMarkSection));
            else
                list.Add(new InsertCodeEndItem(actionMarkSection));
        }

        /// <summary>
        /// Produces the edits that bring one path section in line with the dialog's path list. For
        /// an existing section, renamed paths are edited in place, new names are appended, and
        /// unmatched old paths are removed; a missing section is created whole.
        /// </summary>
        private List<IComplexReplaceItem> GetPathItems(string sectionName, ICollection<QCPath> collection,
            PathCollection pathCollection) {
            List<IComplexReplaceItem> list = new List<IComplexReplaceItem>();
            CodeSection section;
            if (RefactoringService.FindSection(sectionName, out section)) {
                List<CodeObject> addPath = new List<CodeObject>();
                foreach (QCPath value in collection) {
                    if (pathCollection != null) {
                        CodeStatement statement;
                        if (value.HasRename && RefactoringService.FindStatmentInSectionByName(section, value.OrgValue, out statement) && statement is CodePathStatement) {
                            string name = (statement as CodePathStatement).Name;
                            // Only the name text is replaced: from the statement's start up to
                            // start column plus the old name's length, on the same line.
                            ReplaceTextItem item = new ReplaceTextItem(statement.StartLocation, new CodeLocation(statement.StartLocation.Line, statement.StartLocation.Column + name.Length), value.Value);
                            list.Add(item);
                        }
                        else {
                            // A name already present in the project's path collection is not added
                            // a second time.
                            if (pathCollection[value.Value] == null)
                                addPath.Add(CodeGenerator.CreatePathStatement(value.Value));
                        }
                    }
                }
                // All new path statements are appended to the section in one item.
                list.Add(new AppendCodeItem(section, addPath.ToArray()));
                foreach (IPath path in pathCollection) {
                    bool found = false;

                    // Reserved paths are never removed, even when the dialog list does not contain
                    // them.
                    if (PathCollection.IsReservePath(path.Name))
                        found = true;
                    else {
                        foreach (var value in collection)
                            if (string.Compare(value.HasRename ? value.OrgValue : value.Value, path.Name, true) == 0) {
                                found = true;
                                break;
                            }
                    }

                    CodeStatement statment;
                    if (!found && RefactoringService.FindStatmentInSectionByName(section, path.Name, out statment)) {
                        if (statment is CodePathStatement) {
                            RemoveCodeEndItem item = new RemoveCodeEndItem(statment);
                            list.Add(item);
                        }
                    }
                }
            }
            else {
                // With no section yet, every dialog path is written into a freshly created section
                // that is inserted at the end.
                section = CodeGenerator.CreateSection(sectionName);
                foreach (var value in collection) {
                    section.Statements.Add(CodeGenerator.CreatePathStatement(value.Value));
                }
                list.Add(new InsertCodeEndItem(section));
            }
            return list;
        }

        /// <summary>
        /// Adds the path-section edits for each path list the dialog provides: foreground under
        /// "Path", then Background1 to Background3; lists left null are skipped.
        /// </summary>
        protected void GeneratePath(List<IComplexReplaceItem> list, MarkStateViewModel vm) {
            if (vm.PathModel.Foreground != null) {
                list.AddRange(GetPathItems("Path", vm.PathModel.Foreground, this.CurrentProject.Pathes));
            }
            if (vm.PathModel.Background1 != null) {
                list.AddRange(GetPathItems("Background1", vm.PathModel.Background1, this.CurrentProject.Background1s));
            }
            if (vm.PathModel.Background2 != null) {
                list.AddRange(GetPathItems("Background2", vm.PathModel.Background2, this.CurrentProject.Background2s));
            }
            if (vm.PathModel.Background3 != null) {
                list.AddRange(GetPathItems("Background3", vm.PathModel.Background3, this.CurrentProject.Background3s));
            }
        }

        /// <summary>
        /// Cancelling the dialog returns before any edit is built.
        /// </summary>
        public override void Run() {
            MarkStateViewModel vm = CreateViewModel();
            if (!ShowDialog<MarkStateWindow>(vm, true))
                return;

            List<IComplexReplaceItem> list = new List<IComplexReplaceItem>();
            foreach (EditorViewModel model in vm.Items) {
                // Only editors flagged NeedGenerateSection produce section edits.
                if (model.NeedGenerateSection) {
                    SectionGenerate(model, list);
                }
            }
            if (vm.PathModel.Foreground != null) {
                list.AddRange(GetPathItems("Path", vm.PathModel.Foreground, this.CurrentProject.Pathes));
            }
            if (vm.PathModel.Background1 != null) {
                list.AddRange(GetPathItems("Background1", vm.PathModel.Background1, this.CurrentProject.Background1s));
            }
            if (vm.PathModel.Background2 != null) {
                list.AddRange(GetPathItems("Background2", vm.PathModel.Background2, this.CurrentProject.Background2s));
            }
            if (vm.PathModel.Background3 != null) {
                list.AddRange(GetPathItems("Background3", vm.PathModel.Background3, this.CurrentProject.Background3s));
            }
            // All collected edits are applied together, mark sections first and then path
            // sections.
            LayoutManager.ComplexReplace(list);
        }
    }
}
