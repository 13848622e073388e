/*
 * Opens the ascend dialog as a modal child of the remembered window, bound to the shared
 * ViewModel, after stopping playback and resetting the ViewModel's AscendViewModel. Dropping on
 * the ViewModel is off for the whole call and is restored in finally, also when an exception is
 * thrown.
 */
using Quaneno.Quick_IO.Gui;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 上昇調整のコマンドクラス
    /// </summary>
    class AscendCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 上昇調整のコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        internal AscendCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Core.MenuItemType.Ascend)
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
            // Playback is stopped and AscendViewModel initialized before the window exists, so
            // both are done by the time the dialog's bindings read the ViewModel.
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // サウンド停止
                ViewModel.Player?.Stop();

                // ViewModel初期化
                ViewModel.AscendViewModel.Iinitialization();

                // Ascendウィンドウ作成
                AscendWindow w = new AscendWindow()
                {
                    Title = Factory.GuiFactory.GetXmlDataProviderString("AscendTitle"),
                    Owner = Window,
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                // ウィンドウを表示
                w.ShowDialog();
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
            // Needs an open file with at least one sample and a selection of non-zero length; a
            // file with zero samples keeps the command disabled.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0;
        }
        #endregion
    }
}
