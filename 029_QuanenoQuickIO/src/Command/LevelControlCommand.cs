/*
 * Opens the level control dialog modally over the remembered window, with the shared ViewModel as
 * data context, after stopping playback and calling LevelControlViewModel.Iinitialization.
 * Dropping is turned off for the call and turned back on in finally.
 */
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// レベル調整のコマンドクラス
    /// </summary>
    class LevelControlCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// レベル調整のコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        internal LevelControlCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Core.MenuItemType.LevelControl)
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
            // Everything up to ShowDialog is inside the try, so AllowDrop is restored even if the
            // sub view model's initialization throws.
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // サウンド停止
                ViewModel.Player?.Stop();

                // ViewModel初期化
                ViewModel.LevelControlViewModel.Iinitialization();

                // LevelControlウィンドウ作成
                LevelControlWindow levelControlWindow = new LevelControlWindow()
                {
                    Owner = Window,
                    Title = Factory.GuiFactory.GetXmlDataProviderString("LevelControlTitle"),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                // ウィンドウを表示
                levelControlWindow.ShowDialog();
            }
            finally
            {
                // ShowDialog blocks until the dialog closes, so this runs only after the user is
                // done with it.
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
            // Enabled for an open file with samples and a selection of non-zero length, the same
            // rule as ascend and descend.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0;
        }
        #endregion
    }
}
