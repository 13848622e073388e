/*
 * Handles the left arrow key. With a selection, it hands the selection start to Selected.Change
 * and stops; otherwise it records the direction on DefaultForm and starts the form's MoveTimer.
 * Execute uses the DefaultForm that InternalCanExecute took from the command parameter, so the
 * check must first have run with a DefaultForm.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ← キーのコマンド
    /// </summary>
    internal class KeyLeftCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// デフォルト フォームを取得する
        /// </summary>
        protected DefaultForm DefaultForm { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ← キーのコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        public KeyLeftCommand(ViewModel viewModel) : base(viewModel, MenuItemType.KeyLeft, false)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// ← キー実行のメソッド
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            DefaultForm.Combination = Key.None;
            DefaultForm.Direction = Key.Left;
            if (ViewModel.Selected.Length != 0)
            {
                // The return skips the timer start and the focus change, so a press with an active
                // selection does not begin repeated movement.
                ViewModel.Selected.Change(ViewModel.Selected.StartAddress);
                return;
            }
            DefaultForm.MoveTimer.Start();
            ViewModel.Focusable.Value = false;
        }

        /// <summary>
        /// ← キーが実行できるかを判定する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>判定結果</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // The form is taken only while nothing is cached; parameters passed on later calls are
            // ignored.
            DefaultForm ??= parameter as DefaultForm;
            // Disabled while the timer runs, and when there is no selection and the start is
            // already address 0. It is also disabled when Player is null, because null <= 0
            // evaluates to false.
            return Window != null && DefaultForm != null && !DefaultForm.MoveTimer.Enabled && ViewModel.TelrevanFile != null && (ViewModel.Selected.Length != 0 || !ViewModel.Selected.StartAddress.Equals(0)) && ViewModel.Player?.PlaylistCount <= 0;
        }
        #endregion
    }
}
