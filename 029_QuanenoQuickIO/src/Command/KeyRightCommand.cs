/*
 * Handles the right arrow key. With a selection, it passes the selection end to Selected.Change
 * and returns; otherwise it sets Direction to Right on DefaultForm, starts the MoveTimer, and
 * clears Focusable. Execute relies on the DefaultForm cached by InternalCanExecute from the
 * command parameter, so that check must have run first with a DefaultForm.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// → キーのコマンド
    /// </summary>
    internal class KeyRightCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// デフォルト フォームを取得する
        /// </summary>
        protected DefaultForm DefaultForm { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// → キーのコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        public KeyRightCommand(ViewModel viewModel) : base(viewModel, MenuItemType.KeyRight, false)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// → キー実行のメソッド
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            DefaultForm.Combination = Key.None;
            DefaultForm.Direction = Key.Right;
            if (ViewModel.Selected.Length != 0)
            {
                // Returning here leaves the MoveTimer stopped, so a selection is handled in a
                // single step.
                ViewModel.Selected.Change(ViewModel.Selected.EndAddress);
                return;
            }
            DefaultForm.MoveTimer.Start();
            ViewModel.Focusable.Value = false;
        }

        /// <summary>
        /// → キーが実行できるかを判定する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>判定結果</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Caches the first DefaultForm passed in; once set, it is never replaced by later
            // parameters.
            DefaultForm ??= parameter as DefaultForm;
            // With 1000 samples, the last address is 999, so the command is disabled when there is
            // no selection and the start is 999. A running timer, or a null Player (null <= 0 is
            // false), also disables it.
            return Window != null && ViewModel.TelrevanFile != null && DefaultForm != null && !DefaultForm.MoveTimer.Enabled && (ViewModel.Selected.Length != 0 || !ViewModel.Selected.StartAddress.Equals(ViewModel.TelrevanFile.SampleDatas.Length - 1)) && ViewModel.Player?.PlaylistCount <= 0;
        }
        #endregion
    }
}
