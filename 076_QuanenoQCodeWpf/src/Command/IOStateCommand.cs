/*
 * Base command for the input/output state dialog. Run builds input and output view models from the
 * project and the pin manager, then shows the window. On confirm, it turns the edited tables and
 * path lists into one batch of replace items for the editor. SectionGenerate rebuilds a whole
 * state section from a table. GetPathItems compares a path list with the project's existing paths
 * and produces rename, append and remove edits, or a brand new section. Subclasses supply the
 * output model and may override the input model and Run.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.IOState;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command {
    internal abstract class IOStateCommand : SectionCommand {
        /// <summary>
        /// Cast to an int to choose the dialog's initially selected tab.
        /// </summary>
        protected IOStateType StateType {
            get;
            set;
        } = IOStateType.None;

        protected abstract OutputStateViewModel CreateOutputModel();

        /// <summary>
        /// Builds the edits for one path section. When the section exists, renamed items have their
        /// name edited in place, new names are appended in one batch, and existing paths no longer
        /// in the list are removed. Otherwise a new section holding every item is inserted at the
        /// end.
        /// </summary>
        protected List<IComplexReplaceItem> GetPathItems(string sectionName, ICollection<QCPath> collection,
            PathCollection pathCollection) {
            var items = new List<IComplexReplaceItem>();
            //find path section
            if (RefactoringService.FindSection(sectionName, out var section)) {
                var appendStatements = new List<CodeObject>();
                foreach (var item in collection) {
                    // With no existing path collection, nothing is renamed or appended, so the
                    // batch appended below is empty.
                    if (pathCollection == null) {
                        break;
                    }

                    // Only the name span is replaced, so the rest of the statement stays as it is.
                    // A three-letter name starting at column 4 is replaced from column 4 to column
                    // 7.
                    if (item.HasRename &&
                        RefactoringService.FindStatmentInSectionByName(section, item.OrgValue, out var st) &&
                        st is CodePathStatement) {
                        var end = ((CodePathStatement) st).Name.Length;
                        var eloc = new CodeLocation(st.StartLocation.Line, st.StartLocation.Column + end);
                        var ritem = new ReplaceTextItem(st.StartLocation, eloc, item.Value);
                        items.Add(ritem);
                        continue;
                    }

                    // Looks the name up in the project's collection. Only names not already
                    // present get a new statement.
                    if (pathCollection[item.Value] == null) {
                        var p = CodeGenerator.CreatePathStatement(item.Value);
                        appendStatements.Add(p);
                    }
                }

                // In the found-section case this item is added even when no statements were
                // collected.
                items.Add(new AppendCodeItem(section, appendStatements.ToArray()));

                //remove
                if (pathCollection != null)
                foreach (IPath p in pathCollection) {
                    var hasfind = false;
                    // Reserved path names are kept whatever the dialog holds.
                    if (PathCollection.IsReservePath(p.Name)) {
                        hasfind = true;
                    } else {
                        //two loop traverse
                        foreach (var qp in collection) {
                            // The match ignores case. A renamed item is compared by its original
                            // name, so the statement it renames is not also removed.
                            if (string.Compare(qp.HasRename ? qp.OrgValue : qp.Value, p.Name, true) == 0) {
                                hasfind = true;
                                break;
                            }
                        }
                    }

                    // A path absent from the dialog is removed only if its statement can be found
                    // in the section.
                    if (!hasfind && RefactoringService.FindStatmentInSectionByName(section, p.Name, out var st) &&
                        st is CodePathStatement) {
                        var rstate = new RemoveCodeEndItem(st);
                        items.Add(rstate);
                    }
                }
            }
            //create path section  
            else {
                // There is no section yet, so every item becomes a statement without comparing
                // against the collection.
                section = CodeGenerator.CreateSection(sectionName);
                foreach (var item in collection) {
                    var path = CodeGenerator.CreatePathStatement(item.Value);
                    section.Statements.Add(path);
                }

                var end = new InsertCodeEndItem(section);
                items.Add(end);
            }

            return items;
        }

        protected List<IComplexReplaceItem> CreatePath(ICollection<QCPath> collection, PathCollection pathCollection) {
            return GetPathItems("Path", collection, pathCollection);
        }

        protected List<IComplexReplaceItem> CreateBackground1(ICollection<QCPath> collection,
            PathCollection pathCollection) {
            return GetPathItems("Background1", collection, pathCollection);
        }

        protected List<IComplexReplaceItem> CreateBackground2(ICollection<QCPath> collection,
            PathCollection pathCollection) {
            return GetPathItems("Background2", collection, pathCollection);
        }

        /// <summary>
        /// Input columns are TR1 to TRn, where n is matrix inputs times matrix outputs; 3 inputs by
        /// 4 outputs gives TR1 to TR12. Each direct-assigned pin follows as port plus feet.
        /// </summary>
        protected virtual InputStateViewModel CreateInputModel() {
            var inputs = new List<string>();
            for (var i = 1; i <= PinManager.MatrixInputs.Count * PinManager.MatrixOutputs.Count; i++) {
                inputs.Add(string.Format("TR{0}", i));
            }

            inputs.AddRange(PinManager.GetPins(IOPinUsedType.DirectAssigned)
                .Select(pin => string.Format("{0}{1}", pin.Port, pin.Feet)));

            return new InputStateViewModel(inputs) {
                DefaultStateName = "Input_",
                ReservePaths = new List<string> {"PowerOn"},
                States = CurrentProject.InputStates,
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s
            };
        }

        /// <summary>
        /// Turns each table row into a statement named by column 0, and each remaining column
        /// becomes a snippet sub-expression. A row with only the name column gets no initializer.
        /// The result replaces the existing section of that name or, if none exists, is inserted at
        /// the end.
        /// </summary>
        protected IComplexReplaceItem SectionGenerate(string name, IStateEditable model) {
            var istate = CodeGenerator.CreateSection(name);
            foreach (System.Data.DataRow r in model.StateModel.Rows) {
                var s = new CodeIOStateStatement(r[0].ToString());
                var iistate = new CodeExpressionCollection();
                for (var i = 1; i < model.StateModel.ColumnCount; i++) {
                    var qiiexp = new CodeExpressionCollection();
                    var value = r[i].ToString();
                    qiiexp.Add(new CodeSnippetExpression(value));
                    var iiexp = new CodeIOStateSubExpression(qiiexp);
                    iistate.Add(iiexp);
                }

                if (iistate.Count > 0) {
                    var iexp = new CodeIOStateExpression(iistate);
                    s.Initializer = iexp;
                }

                istate.Statements.Add(s);
            }

            IComplexReplaceItem re;
            if (RefactoringService.FindSection(name, out var o)) {
                re = new ReplaceCodeItem(o, istate);
            } else {
                re = new InsertCodeEndItem(istate);
            }

            return re;
        }

        public override void Run() {
            var vm = new IOStateViewModel {
                SelectedTabIndex = (int) StateType,
                Input = CreateInputModel(),
                Output = CreateOutputModel()
            };
            // Nothing is edited if the dialog is cancelled.
            if (!ShowDialog<IOStateWindow>(vm, true)) {
                return;
            }

            // State sections come first, then path edits for each path list the dialog filled in.
            // All of them are applied in a single ComplexReplace call.
            var cq = new List<IComplexReplaceItem> {
                SectionGenerate("Input State", vm.Input),
                SectionGenerate("Output State", vm.Output)
            };
            if (vm.Input.PathModel.Foreground != null) {
                cq.AddRange(CreatePath(vm.Input.PathModel.Foreground, CurrentProject.Pathes));
            }

            if (vm.Input.PathModel.Background1 != null) {
                cq.AddRange(CreateBackground1(vm.Input.PathModel.Background1, CurrentProject.Background1s));
            }

            if (vm.Input.PathModel.Background2 != null) {
                cq.AddRange(CreateBackground2(vm.Input.PathModel.Background2, CurrentProject.Background2s));
            }

            LayoutManager.ComplexReplace(cq);
        }
    }
}
