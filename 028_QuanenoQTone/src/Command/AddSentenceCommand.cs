/*
 * Appends a new sentence to the end of the step table behind a context menu, then moves the
 * current cell onto the added row. CanExecute finds and caches the grid the same way the
 * sentence-command base does, but it takes the ContextMenu itself as the parameter. It enables the
 * command only while both the step limit and the sentence limit leave room for one more. Execute
 * relies on the DataGrid that CanExecute set, and IsMode_1nd chooses between Sentences and
 * Sentences_Page2.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class AddSentenceCommand : AbstractCommand
    {
        #region Constructors and Destructors

        public AddSentenceCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddSentence)
        {
            DataGrids = new Dictionary<ContextMenu, DataGrid>();
        }

        #endregion

        #region Public Methods

        public override void Execute(object parameter)
        {
            try {
                // Any refusal or failure ends in the empty catch, so nothing is added and nothing
                // is reported.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                DataGrid.CancelEdit();

                // Checked again after CancelEdit, so the limits are judged on the table once the
                // pending edit has been discarded.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                // SentenceCount is passed as the sentence number, for example 3 when three
                // sentences exist. AddStepCommand passes SentenceCount - 1 instead.
                if (!IsMode_1nd) {
                    ViewModel.QToneProject.AddStep_Page2(
                        StepTable.TableType, ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].SentenceCount, null);
                }
                else {
                    ViewModel.QToneProject.AddStep(
                        StepTable.TableType, ViewModel.QToneProject.Sentences[StepTable.TableType].SentenceCount, null);
                }

                // The new row is the last one. The column stays where the user was, or falls back
                // to display index 3 when no cell is selected.
                int row = StepTable.Count - 1;
                int column = DataGrid.SelectedCells.Count < 1 ? 3 : DataGrid.CurrentCell.Column.DisplayIndex;
                GuiFactory.ChangeDataGridCurrentCell(DataGrid, row, column);
            }
            catch {}
        }

        public override bool CanExecute(object parameter)
        {
            try {
                if (!VerifyValue(parameter)) {
                    return SetEnabled(false);
                }

                var cm = parameter as ContextMenu;
                if (cm == null) {
                    return SetEnabled(false);
                }

                if (DataGrids.ContainsKey(cm)) {
                    DataGrid = DataGrids[cm];
                }
                else {
                    Window window = DependencyFactory.GetWindow(cm);
                    if (window == null) {
                        return SetEnabled(false);
                    }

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

                    DataGrids.Add(DataGrid.ContextMenu, DataGrid);
                }

                // With the menu closed, the command reports itself enabled without calling
                // SetEnabled.
                if (!DataGrid.ContextMenu.IsOpen) {
                    return true;
                }

                // There must be room for one more step and one more sentence. With MaxStepCount
                // 100 and 100 rows, 101 exceeds the limit and the command is disabled.
                return IsMode_1nd
                    ? SetEnabled(
                        (StepTable.Count + 1 <= ViewModel.QToneProject.Sentences[StepTable.TableType].MaxStepCount) &&
                        !(ViewModel.QToneProject.Sentences[StepTable.TableType].SentenceCount + 1 >
                          ViewModel.QToneProject.Sentences[StepTable.TableType].MaxSentenceCount))
                    : SetEnabled(
                        (StepTable.Count + 1 <= ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].MaxStepCount) &&
                        !(ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].SentenceCount + 1 >
                          ViewModel.QToneProject.Sentences_Page2[StepTable.TableType].MaxSentenceCount));
            }
            catch {
                return SetEnabled(false);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Caches the grid found for each context menu, so the window is searched once per menu.
        /// </summary>
        protected Dictionary<ContextMenu, DataGrid> DataGrids { get; private set; }

        protected bool IsMode_1nd
        {
            get { return ViewModel.QToneProject.Sentences[StepTable.TableType].Equals(DataGrid.ItemsSource); }
        }

        protected NY2StepTable StepTable
        {
            get { return DataGrid.ItemsSource as NY2StepTable; }
        }

        #endregion
    }
}
