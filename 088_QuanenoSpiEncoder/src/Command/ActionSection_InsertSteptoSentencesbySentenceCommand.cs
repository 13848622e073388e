/*
 * Enables and runs an undoable insertion of the selected step-table rows into the Sentences list
 * for the selected Action rows. This is the "by sentence" variant. On first use, CanExecute finds
 * the Action grid and the step grid in the window and keeps them. On every call it rebuilds the
 * sorted list of selected Action indices. Execute reads the kept step grid and that index list
 * without checking them, so it depends on CanExecute having succeeded just before. The change
 * itself is done by ActionSection_InsertSteptoSentencesbySentenceAction, pushed onto the undo
 * manager.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Sentences列「Sentenceごと」挿入のCommand
    /// </summary>
    internal class ActionSection_InsertSteptoSentencesbySentenceCommand : Abstract_Window_MenuItemCommand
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
        public ActionSection_InsertSteptoSentencesbySentenceCommand(Gui.ViewModel viewModel)
            : base(viewModel, MenuItemType.ActionSection_InsertSteptoSentencesbySentence, true)
        {
        }

        /// <summary>
        /// 「実行」された時に呼び出されます。
        /// 具体的な実行内容をOverrideしてください。
        /// </summary>
        protected override void Execute()
        {
            //UndoManager.Pushで実行処理を行う。
            ViewModel.UndoManager.Push(new ActionSection_InsertSteptoSentencesbySentenceAction(this.ViewModel, this.StepTableDataGrid.SelectedItems, this.ActionIndex));
        }

        /// <summary>
        /// 実行可能かどうかを判定します
        /// </summary>
        /// <returns>true = 可能; false = 不可能</returns>
        protected override bool CanExecute()
        {
            // Any exception while finding grids or reading counts, for example a null Sentences
            // collection, disables the command instead of propagating.
            try
            {
                if (this.Window == null)
                {
                    return false;
                }
                if (this.ActionDataGrid == null)
                {
                    // The grid is looked up only while the reference is null, so the first control
                    // found stays in use on later calls.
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
                // Each selected Action_Section becomes its position in the project's ActionSection
                // list. Rows no longer in that list give -1 and are dropped. With no project the
                // list is empty, which disables the command.
                this.ActionIndex = ViewModel?.Project == null ? new List<int>() : this.ActionDataGrid?.SelectedItems.Cast<Action_Section>().Select(item => this.ViewModel.Project.ActionSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                // Sorting makes the order follow the list rather than the order of selection, e.g.
                // rows picked as 4, 1, 3 become [1, 3, 4].
                this.ActionIndex.Sort();

                // sampleStep is the last sentence only when its Section.Value is null. An empty
                // Sentences list or a last sentence with a section gives null, and then the count
                // limits must allow growth.
                Step sampleStep = this.ViewModel?.Project?.Sentences.Items.Count > 0 && this.ViewModel.Project.Sentences.Items[this.ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null ? this.ViewModel.Project.Sentences.Items[this.ViewModel.Project.Sentences.Items.Count - 1] : null;
                // With rows selected in both grids, the command is enabled when a free last sentence
                // exists or one more step and one more sentence still fit under their maxima.
                return this.ActionIndex.Count != 0 &&
                    this.StepTableDataGrid?.SelectedItems.Count > 0 &&
                    (sampleStep != null ||
                    (
                        this.ViewModel?.Project?.Sentences.StepCount + 1 <= this.ViewModel?.Project?.Sentences.Items.MaxStepCount &&
                        this.ViewModel?.Project?.Sentences.SentenceCount + 1 <= this.ViewModel?.Project?.Sentences.Items.MaxSentenceCount
                    ));
            }
            catch
            {
                // Covers casts of selected items that are not Action_Section, as well as null
                // members of the project.
                return false;
            }
        }
    }
}
