/*
 * Handles Shift+Left by marking a shift run on DefaultForm, setting the left direction, and
 * starting the MoveTimer. The first press of a run records the selection start in
 * ShiftMovePosition. InternalCanExecute caches the DefaultForm from the parameter, and Execute
 * uses it, so the check must come first.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// SHIFT＋←キーのコマンド
    /// </summary>
    internal class KeyShiftLeftCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// デフォルト フォームを取得する
        /// </summary>
        protected DefaultForm DefaultForm { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// SHIFT＋←キーのコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        public KeyShiftLeftCommand(ViewModel viewModel) : base(viewModel, MenuItemType.KeyShiftLeft, false)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// SHIFT＋←キー実行のメソッド
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            // The start address is captured only while ShiftMultiKey is false. Later presses see
            // true and keep the position recorded by the first press.
            if (!DefaultForm.ShiftMultiKey)
            {
                DefaultForm.ShiftMovePosition = ViewModel.Selected.StartAddress;
            }
            DefaultForm.ShiftMultiKey = true;
            DefaultForm.Combination = Key.LeftShift;
            DefaultForm.Direction = Key.Left;
            // Unlike the plain arrow commands, the timer starts even when a selection exists.
            DefaultForm.MoveTimer.Start();
            ViewModel.Focusable.Value = false;
        }

        /// <summary>
        /// SHIFT＋←キーが実行できるかを判定する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>判定結果</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // The form is cached on the first non-null DefaultForm parameter and kept afterwards.
            DefaultForm ??= parameter as DefaultForm;
            // Disabled while the timer runs, when there is no selection and the start is address
            // 0, or when Player is null, because the lifted comparison null <= 0 is false.
            return Window != null && ViewModel.TelrevanFile != null && DefaultForm != null && !DefaultForm.MoveTimer.Enabled && (ViewModel.Selected.Length != 0 || !ViewModel.Selected.StartAddress.Equals(0)) && ViewModel.Player?.PlaylistCount <= 0;
        }
        #endregion
    }
}
