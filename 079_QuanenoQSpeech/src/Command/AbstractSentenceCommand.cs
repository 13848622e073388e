#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

#endregion

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Base for commands whose parameter is an object array whose first element is the grid's
    /// ContextMenu; subclasses supply only RunExecute and RunCanExecute.
    /// </summary>
    internal abstract class AbstractSentenceCommand : AbstractCommand
    {
        #region Constructors and Destructors

        protected AbstractSentenceCommand(
            ViewModel viewModel, MenuItemType menuItemType)
            : base(viewModel, menuItemType)
        {
            DataGrids = new Dictionary<ContextMenu, DataGrid>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Any failure, including a failed CanExecute, is swallowed so the menu action does
        /// nothing.
        /// </summary>
        public sealed override void Execute(object parameter)
        {
            try {
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }
                // Pending cell edits are cancelled before the table changes under them.
                DataGrid.CancelEdit();
                RunExecute();
            }
            catch {}
        }

        public sealed override bool CanExecute(object parameter)
        {
            try {
                object[] cp = parameter as object[];
                if (cp == null) {
                    return SetEnabled(false);
                }
                // The parameter must hold two values; only the first, the ContextMenu, is used
                // here.
                if (!VerifyValues(cp, 2)) {
                    return SetEnabled(false);
                }

                if (!VerifyValue(parameter)) {
                    return SetEnabled(false);
                }

                var cm = cp[0] as ContextMenu;
                if (cm == null) {
                    return SetEnabled(false);
                }

                // Each menu's grid is looked up once in the window and then cached by menu.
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

                // While the menu is closed this returns true without calling SetEnabled, so the
                // enabled state from the last open menu stays as it was.
                if (!DataGrid.ContextMenu.IsOpen) {
                    return true;
                }

                return SetEnabled(RunCanExecute());
            }
            catch {
                return SetEnabled(false);
            }
        }

        #endregion

        #region Methods

        protected abstract void RunExecute();

        protected abstract bool RunCanExecute();

        #endregion

        #region Properties

        protected Dictionary<ContextMenu, DataGrid> DataGrids { get; private set; }

        /// <summary>
        /// True when the grid shows the first-page sentence table for this table type; otherwise
        /// the Page2 tables are used.
        /// </summary>
        protected bool IsMode_1nd
        {
            get { return ViewModel.QSpeechProject.Sentences[StepTable.TableType].Equals(DataGrid.ItemsSource); }
        }

        protected NY3StepTable StepTable
        {
            get { return DataGrid.ItemsSource as NY3StepTable; }
        }

        #endregion
    }
}
