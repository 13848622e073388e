/*
 * Deletes the selected range by running a DeleteSelectionAction. The action is pushed onto the
 * ViewModel's UndoManager only when it reports success, so a failed run leaves no undo entry. An
 * OutOfMemoryException during the run becomes an E0013 message box, and dropping stays off until
 * finally.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Threading;
using System;
using System.Windows;
using Quaneno.Undo;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 選択範囲の削除のコマンドクラス
    /// </summary>
    class DeleteSelectionCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 選択範囲の削除のコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public DeleteSelectionCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, MenuItemType.DeleteSelection)
        {
        }
        #endregion
        #region メゾット
        /// <summary>
        /// コマンドを実行する時
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        public override void Execute(object parameter)
        {
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // アクション作成
                DeleteSelectionAction action = new DeleteSelectionAction(ViewModel);
                // A default CancellationToken cannot be cancelled, so the action runs to its end.
                if (action.Execute(default(CancellationToken), null))
                {
                    ViewModel.UndoManager.Push(action);
                }
            }
            catch(OutOfMemoryException)
            {
                MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm, System.Windows.MessageBoxButton.OK);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Besides a non-empty selection, more than 10 samples must remain. With 100 samples, a
            // length of 89 gives 100 - 89 - 1 = 10 and is refused, while a length of 88 gives 11
            // and is allowed.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length > 0 && ViewModel.TelrevanFile.SampleDatas.Length - ViewModel.Selected.Length - 1 > 10;
        }
        #endregion
    }
}
