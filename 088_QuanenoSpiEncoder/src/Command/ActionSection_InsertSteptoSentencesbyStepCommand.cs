/*
 * Enables and runs an undoable insertion of the selected step-table rows into the Sentences list
 * for the selected Action rows. This is the "by step" variant. CanExecute looks up the Action grid
 * and the step grid once, keeps them, and on every call rebuilds the ascending list of selected
 * Action indices. Execute uses those kept values directly, so it assumes CanExecute has just
 * returned true. ActionSection_InsertSteptoSentencesbyStepAction, pushed onto the undo manager,
 * performs the edit.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Sentences列「Stepごと」挿入のCommand
    /// </summary>
    internal class ActionSection_InsertSteptoSentencesbyStepCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// Actionのデータグリッド
        /// </summary>
        protected internal System.Windows.Controls.DataGrid ActionDataGrid { get; private set; }

        /// <summary>
        /// Stepのデータグリッド
        /// </summary>
        protected internal System.Windows.Controls.DataGrid StepTableDataGrid { get; private set; }

        /// <summary>
        /// Actionの Indexリスト
        /// </summary>
        protected List<int> ActionIndex { get; private set; }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public ActionSection_InsertSteptoSentencesbyStepCommand(Gui.ViewModel viewModel)
            : base(viewModel, MenuItemType.ActionSection_InsertSteptoSentencesbyStep, true)
        {
        }

        /// <summary>
        /// 「実行」された時に呼び出されます。
        /// 具体的な実行内容をOverrideしてください。
        /// </summary>
        protected override void Execute()
        {
            //UndoManager.Pushで実行処理を行う。
            ViewModel.UndoManager.Push(new ActionSection_InsertSteptoSentencesbyStepAction(this.ViewModel, this.StepTableDataGrid.SelectedItems, this.ActionIndex));
        }

        /// <summary>
        /// 実行可能かどうかを判定します
        /// </summary>
        /// <returns>true = 可能; false = 不可能</returns>
        protected override bool CanExecute()
        {
            // Failures anywhere in the check, such as an invalid cast of a selected item, make the
            // command unavailable rather than throwing.
            try
            {
                if (this.Window == null)
                {
                    return false;
                }
                if (this.ActionDataGrid == null)
                {
                    // Lookup runs only while no grid is stored. Once found, the same control is
                    // reused.
                    this.ActionDataGrid = DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(this.Window);
                }
                if (this.ActionDataGrid == null)
                {
                    return false;
                }
                if (this.StepTableDataGrid == null)
                {
                    this.StepTableDataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(this.Window);
                }
                if (this.StepTableDataGrid == null)
                {
                    return false;
                }
                // Selected rows are mapped to their index in ActionSection.Items, and rows not
                // found (-1) are discarded. A missing project yields an empty list, so the command
                // stays disabled.
                this.ActionIndex = ViewModel?.Project == null ? new List<int>() : this.ActionDataGrid?.SelectedItems.Cast<Action_Section>().Select(item => this.ViewModel.Project.ActionSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                // Ascending order is independent of selection order, e.g. a selection made as 2, 0
                // becomes [0, 2].
                this.ActionIndex.Sort();

                // The last sentence counts as free only when its Section.Value is null. If
                // Sentences is empty or its last entry already has a section, the result is null.
                Step sampleStep = this.ViewModel?.Project?.Sentences.Items.Count > 0 && this.ViewModel.Project.Sentences.Items[this.ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null ? this.ViewModel.Project.Sentences.Items[this.ViewModel.Project.Sentences.Items.Count - 1] : null;
                // With rows selected in both grids, a free last sentence or room for one more step
                // enables the command. Unlike the per-sentence variant, the sentence limit is not checked.
                return this.ActionIndex.Count != 0 &&
                    this.StepTableDataGrid?.SelectedItems.Count > 0 &&
                    (sampleStep != null ||
                    (
                        this.ViewModel?.Project?.Sentences.StepCount + 1 <= this.ViewModel?.Project?.Sentences.Items.MaxStepCount
                    ));
            }
            catch
            {
                // Returning false here also covers a null project or Sentences reached through the
                // non-conditional member accesses.
                return false;
            }
        }
    }
}
