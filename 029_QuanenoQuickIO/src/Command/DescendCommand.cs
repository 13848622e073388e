/*
 * Opens the descend dialog modally over the remembered window, with the shared ViewModel as its
 * data context, after stopping playback and calling DescendViewModel.Iinitialization. AllowDrop is
 * off while the dialog is open and is set back in finally.
 */
using Quaneno.Quick_IO.Gui;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// Follows the same flow as the other dialog commands and is keyed by MenuItemType.Descend, so
    /// its enabled state is written to that Commands entry.
    /// </summary>
    class DescendCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 下降調整のコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        internal DescendCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Core.MenuItemType.Descend)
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

                // サウンド停止
                ViewModel.Player?.Stop();

                // ViewModel初期化
                ViewModel.DescendViewModel.Iinitialization();

                // Descendウィンドウ作成
                DescendWindow w = new DescendWindow()
                {
                    Title = Factory.GuiFactory.GetXmlDataProviderString("DescendTitle"),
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
                // Runs after ShowDialog returns or throws, so dropping is re-enabled only once the
                // modal dialog is gone.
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
            // Same availability rule as ascend and level control: an open file with samples and a
            // selection of non-zero length.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0;
        }
        #endregion
    }
}
