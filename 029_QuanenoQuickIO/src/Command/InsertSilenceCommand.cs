/*
 * Opens the silence insertion dialog modally over the remembered window after stopping playback
 * and initializing InsertSilenceViewModel; the dialog binds to the shared ViewModel. AllowDrop is
 * off while the dialog is shown and is restored in finally.
 */
using Quaneno.Quick_IO.Gui;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 無音挿入コマンド
    /// </summary>
    class InsertSilenceCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 無音挿入コマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public InsertSilenceCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Core.MenuItemType.InsertSilence)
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
            // The try/finally wraps the whole body, so an exception from initialization or from
            // the dialog still turns dropping back on.
            try
            {
                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // サウンド停止
                ViewModel.Player?.Stop();

                // ViewModel初期化
                ViewModel.InsertSilenceViewModel.Iinitialization();

                // InsertSilenceウィンドウ作成
                InsertSilenceWindow w = new InsertSilenceWindow()
                {
                    Owner = Window,
                    Title = Factory.GuiFactory.GetXmlDataProviderString("InsertSilenceTitle"),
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
                // Restored after ShowDialog returns, so the main view accepts drops again once the
                // dialog is closed.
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
            // Unlike the range commands, this one needs a selection of length 0 whose StartAddress
            // is not -1; a selection of any length disables it.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length == 0 && ViewModel.Selected.StartAddress != -1;
        }
        #endregion
    }
}
