/*
 * Handles Shift+Right by marking a shift run on DefaultForm, setting the right direction, and
 * starting the MoveTimer regardless of the selection. The first press of a run stores the
 * selection start in ShiftMovePosition. Execute uses the DefaultForm that InternalCanExecute
 * cached from the parameter, so that check has to run first.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// SHIFT＋→キーのコマンド
    /// </summary>
    internal class KeyShiftRightCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// デフォルト フォームを取得する
        /// </summary>
        protected DefaultForm DefaultForm { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// SHIFT＋→キーのコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        public KeyShiftRightCommand(ViewModel viewModel) : base(viewModel, MenuItemType.KeyShiftRight, false)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// SHIFT＋→キー実行のメソッド
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            // ShiftMovePosition is recorded only at the start of a run; while ShiftMultiKey stays
            // true, later presses keep the first value.
            if (!DefaultForm.ShiftMultiKey)
            {
                DefaultForm.ShiftMovePosition = ViewModel.Selected.StartAddress;
            }
            DefaultForm.ShiftMultiKey = true;
            DefaultForm.Combination = Key.LeftShift;
            DefaultForm.Direction = Key.Right;
            DefaultForm.MoveTimer.Start();
            ViewModel.Focusable.Value = false;
        }

        /// <summary>
        /// SHIFT＋→キーが実行できるかを判定する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>判定結果</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Takes the DefaultForm from the parameter only while none is cached.
            DefaultForm ??= parameter as DefaultForm;
            // Unlike Shift+Left, this test ignores selection length and checks only the end
            // address. With 1000 samples, the command is disabled once EndAddress is 999. A
            // running timer or a null Player also disables it.
            return Window != null && ViewModel.TelrevanFile != null && DefaultForm != null && !DefaultForm.MoveTimer.Enabled && !ViewModel.Selected.EndAddress.Equals(ViewModel.TelrevanFile.SampleDatas.Length - 1) && ViewModel.Player?.PlaylistCount <= 0;
        }
        #endregion
    }
}
