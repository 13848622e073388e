/*
 * Opens the offset dialog modally over the remembered window after stopping playback and calling
 * OffsetViewModel.Iinitialization, with the shared ViewModel as data context. AllowDrop is false
 * while the dialog is up and is restored in finally.
 */
using Quaneno.Quick_IO.Gui;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// オフセット調整のコマンドクラス
    /// </summary>
    class OffsetCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// オフセット調整のコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public OffsetCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Core.MenuItemType.Offset)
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
            // Playback is stopped before the dialog opens, so nothing is playing while the offset
            // is edited.
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // サウンド停止
                ViewModel.Player?.Stop();

                // ViewModel初期化
                ViewModel.OffsetViewModel.Iinitialization();

                // オフセットウィンドウ作成
                OffsetWindow w = new OffsetWindow()
                {
                    Owner = Window,
                    Title = Factory.GuiFactory.GetXmlDataProviderString("OffsetTitle"),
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
                // Runs even when creating the window or ShowDialog throws.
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
            // Requires a selection length above zero, whereas ascend, descend and level control
            // test for a length other than zero; an open file with at least one sample is also
            // required.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length > 0;
        }
        #endregion
    }
}
