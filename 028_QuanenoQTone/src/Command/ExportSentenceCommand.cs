/*
 * Writes the sentence collection shown in a context menu's grid to a file chosen in a save dialog.
 * CanExecute finds and caches the grid for the ContextMenu parameter, and enables the command only
 * when the table has at least one step. Execute cancels the pending edit and shows the dialog. It
 * refuses a target whose access rules are protected unless the user is an administrator. It then
 * checks CanExecute again and hands the Sentences or Sentences_Page2 entry to
 * QToneProjectFactory.ExportSentence.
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
    internal class ExportSentenceCommand : AbstractCommand
    {
        #region Constructors and Destructors

        public ExportSentenceCommand(ViewModel viewModel)
            : base(viewModel, Core.MenuItemType.ExportSentence)
        {
            DataGrids = new Dictionary<ContextMenu, DataGrid>();
        }

        #endregion

        #region Public Methods

        public override void Execute(object parameter)
        {
            try {
                // A refusal throws into the empty catch, which also swallows any failure during
                // the dialog or the export.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                DataGrid.CancelEdit();

                InvokeSaveFileDialog id = Settings.ExportSentenceDialog(ViewModel.XmlLanguageDataProvider);
                // Cancelling the dialog ends the command without a message.
                if (id.Invoke() != System.Windows.Forms.DialogResult.OK) {
                    return;
                }

                // If this check fails, the user sees E0057 with the chosen file name and nothing
                // is written.
                if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(id.InvokeDialog.FileName) &&
                    !Quaneno.Windows.SystemInfo.IsUserAdministrator) {
                    MessageBoxFactory.MessageBoxShow(Core.Collection.ErrorCode.E0057, id.InvokeDialog.FileName);
                    return;
                }

                // Checked again after the dialog closes, so the grid and table are re-read before
                // writing.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                // IsMode_1nd decides whether the Sentences or the Sentences_Page2 entry for the
                // table type is exported.
                if (QToneProjectFactory.ExportSentence(
                    ViewModel,
                    IsMode_1nd
                        ? ViewModel.QToneProject.Sentences[StepTable.TableType]
                        : ViewModel.QToneProject.Sentences_Page2[StepTable.TableType],
                    id.InvokeDialog.FileName))
                {
                    // I0010 is shown only when ExportSentence returns true; a false result ends
                    // without a message.
                    MessageBoxFactory.MessageBoxShow(Core.Collection.ErrorCode.I0010);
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

                // With the menu closed, the command reports itself enabled without calling
                // SetEnabled.
                if (!DataGrid.ContextMenu.IsOpen) {
                    return true;
                }

                // Zero rows leaves nothing to export, so it disables the command.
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
