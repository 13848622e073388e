/*
 * Shows the about dialog modally over the window remembered by the base class's CanExecute.
 * Dropping on the ViewModel is turned off while the dialog is open. Because InternalCanExecute
 * returns true, whether the command is available depends only on the base class's window checks.
 */
using Quaneno.Gui.Wpf;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 情報画面を開くコマンドクラス
    /// </summary>
    class AboutCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 情報画面を開くコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        internal AboutCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Core.MenuItemType.About)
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
            // The finally block turns AllowDrop back on even if creating or showing the dialog
            // throws.
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // 情報ウィンドウ作成
                var window = new Quaneno.Gui.AboutDialogWpf();
                // ウィンドウを表示
                window.Owner = Window;
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                window.ShowDialog();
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
            // No open document is needed, but the base class still reports false until it has been
            // given a window.
            return true;
        }
        #endregion
    }
}
