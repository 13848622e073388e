/*
 * Loads sentences from a file into the sentence collection shown in a context menu's grid.
 * CanExecute finds and caches the grid for the ContextMenu parameter, and requires at least one
 * step in the table. Execute cancels the pending edit, then prepares and shows an open-file dialog
 * and asks for confirmation with W0102. It passes the Sentences or Sentences_Page2 entry and the
 * file name to QToneProjectFactory.ImportSentence, then reports the outcome.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

#endregion

namespace Quaneno.QTone.Command
{
    internal class ImportSentenceCommand : AbstractCommand
    {
        #region Constructors and Destructors

        public ImportSentenceCommand(ViewModel viewModel)
            : base(viewModel, Core.MenuItemType.ImportSentence)
        {
            DataGrids = new Dictionary<ContextMenu, DataGrid>();
        }

        #endregion

        #region Public Methods

        public override void Execute(object parameter)
        {
            try {
                // A refused check lands in the outer empty catch, so the command does nothing.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                DataGrid.CancelEdit();

                InvokerOpenFileDialog id = Settings.ImportSentenceDialog(ViewModel.XmlLanguageDataProvider);
                // InitializationDirectory is applied to the dialog before Invoke, so it takes
                // effect when the dialog opens.
                ViewModel.ProjectStatus.InitializationDirectory(id);

                if (id.Invoke() != System.Windows.Forms.DialogResult.OK) {
                    return;
                }

                // Only a Yes answer continues; No ends the command without importing.
                if (MessageBoxFactory.MessageBoxShow(Core.Collection.ErrorCode.W0102, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    // Unlike the outer catch, this one shows the exception message in an error
                    // box, so failures after confirmation reach the user.
                    try {
                        // Checked again after both dialogs, so the grid and table are re-read just
                        // before importing.
                        if (!CanExecute(parameter)) {
                            throw new Exception();
                        }

                        Tuple<bool, string> result = QToneProjectFactory.ImportSentence(
                            ViewModel,
                            IsMode_1nd
                                ? ViewModel.QToneProject.Sentences[StepTable.TableType]
                                : ViewModel.QToneProject.Sentences_Page2[StepTable.TableType],
                            id.InvokeDialog.FileName);
                        // Item1 tells whether the import succeeded; on failure, Item2 is shown
                        // with E010B.
                        if (result.Item1) {
                            MessageBoxFactory.MessageBoxShow(Core.Collection.ErrorCode.I0011);
                        }
                        else {
                            MessageBoxFactory.MessageBoxShow(Core.Collection.ErrorCode.E010B, result.Item2);
                        }
                    }
                    catch (Exception ex) {
                        MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                    }
                }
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

                // While the menu is closed, the command reports itself enabled without calling
                // SetEnabled.
                if (!DataGrid.ContextMenu.IsOpen) {
                    return true;
                }

                // At least one row is required, so an empty table disables importing.
                return SetEnabled((StepTable.Count > 0));
            }
            catch {
                return SetEnabled(false);
            }
        }

        #endregion

        #region Properties

        protected Dictionary<ContextMenu, DataGrid> DataGrids { get; private set; }

        protected bool IsMode_1nd
        {
            get { return ViewModel.QToneProject.Sentences[StepTable.TableType].Equals(DataGrid.ItemsSource); }
        }

        protected Core.NY2StepTable StepTable
        {
            get { return DataGrid.ItemsSource as Core.NY2StepTable; }
        }

        #endregion
    }
}
