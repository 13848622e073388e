/*
 * Finds the DataGrid behind a context menu, or takes a grid passed in directly, and appends a step
 * to the last sentence of the NY3StepTable that grid shows, in either Sentences or
 * Sentences_Page2. CanExecute resolves and caches the grid and sets the enabled state from the
 * step limit. Execute depends on CanExecute to set DataGrid, so it calls it both before and after
 * cancelling the edit. After the step is added, the current cell moves to the new last row. Every
 * failure is swallowed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

#endregion

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Appends a step to the last sentence of the grid's table.
    /// </summary>
    internal class AddStepCommand : AbstractCommand
    {
        #region Constructors and Destructors

        public AddStepCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddStep)
        {
            // Maps each context menu to its grid. CanExecute fills it, so the search through the
            // window runs once per menu.
            DataGrids = new Dictionary<ContextMenu, DataGrid>();
        }

        #endregion

        #region Public Methods

        public override void Execute(object parameter)
        {
            try {
                // This call also sets DataGrid. Throwing jumps to the empty catch, so a disabled
                // command does nothing.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                // Any pending cell edit is cancelled before the table changes.
                DataGrid.CancelEdit();

                // Checked again after the edit is cancelled, so the limit is judged on the table
                // as it now stands.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                // IsMode_1nd picks the collection; any table that is not the Sentences entry of
                // its type is treated as page 2.
                if (!IsMode_1nd) {
                    // SentenceCount - 1 is the last sentence; with 3 sentences the step goes into
                    // sentence 2.
                    ViewModel.QSpeechProject.AddStep_Page2(
                        StepTable.TableType, ViewModel.QSpeechProject.Sentences_Page2[StepTable.TableType].SentenceCount - 1, null);
                }
                else {
                    ViewModel.QSpeechProject.AddStep(
                        StepTable.TableType, ViewModel.QSpeechProject.Sentences[StepTable.TableType].SentenceCount - 1, null);
                }

                // The new step is the last row of the table.
                int row = StepTable.Count - 1;
                // With no cell selected, display index 3 is used; otherwise the current column is
                // kept.
                int column = DataGrid.SelectedCells.Count < 1 ? 3 : DataGrid.CurrentCell.Column.DisplayIndex;
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
            }
            catch {}
        }

        public override bool CanExecute(object parameter)
        {
            try {
                // A parameter that fails VerifyValue disables the command.
                if (!VerifyValue(parameter)) {
                    return SetEnabled(false);
                }

                var cm = parameter as ContextMenu;
                // Unlike the other commands, this one also accepts the DataGrid itself as
                // parameter, skipping the menu lookup.
                var c = parameter as DataGrid;
                if (cm == null && c == null) {
                    return SetEnabled(false);
                }

                if (cm != null) {
                    if (DataGrids.ContainsKey(cm)) {
                        DataGrid = DataGrids[cm];
                    }
                    else {
                        Window window = DependencyFactory.GetWindow(cm);
                        if (window == null) {
                            return SetEnabled(false);
                        }

                        // Takes the first grid in the window whose ContextMenu equals this menu.
                        foreach (DataGrid dataGrid in
                            DependencyFactory.GetChildOfTypes<DataGrid>(window).Where(
                                dataGrid => dataGrid.ContextMenu != null &&
                                dataGrid.ContextMenu.Equals(cm))) {
                            DataGrid = dataGrid;
                            break;
                        }

                        if (DataGrid == null) {
                            return SetEnabled(false);
                        }

                        // The key is the grid's ContextMenu, which equals cm, so the next call
                        // finds it in the cache.
                        DataGrids.Add(DataGrid.ContextMenu, DataGrid);
                    }

                    // The IsOpen short-circuit applies only to a ContextMenu parameter; a grid
                    // parameter is always checked against the limits.
                    if (!DataGrid.ContextMenu.IsOpen) {
                        // Returns true without calling SetEnabled, leaving the enabled state as it
                        // was last set.
                        return true;
                    }
                }
                else {
                    // A grid passed in replaces the cached DataGrid that IsMode_1nd and StepTable
                    // read.
                    DataGrid = c;
                    if (DataGrid == null) {
                        return SetEnabled(false);
                    }
                }

                // Only the step limit applies, since no sentence is created.
                return IsMode_1nd
                    ? SetEnabled((StepTable.Count + 1 <= ViewModel.QSpeechProject.Sentences[StepTable.TableType].MaxStepCount))
                    : SetEnabled((StepTable.Count + 1 <= ViewModel.QSpeechProject.Sentences_Page2[StepTable.TableType].MaxStepCount));
            }
            catch {
                // Any exception, such as a null DataGrid or a grid showing something other than an
                // NY3StepTable, disables the command.
                return SetEnabled(false);
            }
        }

        #endregion

        #region Properties

        protected Dictionary<ContextMenu, DataGrid> DataGrids { get; private set; }

        protected bool IsMode_1nd
        {
            // The ItemsSource comparison decides both which collection gets the step and which
            // MaxStepCount is checked. With MaxStepCount 10, a table of 9 steps allows one more (9
            // + 1 ≤ 10), but a table of 10 does not.
            get { return ViewModel.QSpeechProject.Sentences[StepTable.TableType].Equals(DataGrid.ItemsSource); }
        }

        protected NY3StepTable StepTable
        {
            // Null when the grid shows any other source; every use of it then throws and is
            // caught.
            get { return DataGrid.ItemsSource as NY3StepTable; }
        }

        #endregion
    }
}
