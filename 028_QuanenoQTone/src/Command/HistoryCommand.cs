/*
 * Shows the revision history stored in the HistoryData resource in a modal window centred on the
 * given window, with drop disabled while it is open.
 */
using System.IO;
using System.Text;
using System.Windows;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// 更新履歴を表示します。
    /// </summary>
    class HistoryCommand : ICommands
    {
        /// <summary>
        /// 表示物を操作するViewModelを取得します。
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        internal HistoryCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            var window = parameter as Window;
            if (window == null)
            {
                return;
            }

            ViewModel.AllowDrop = false;
            var historyWindow = new RevisionHistoryWpf
            {
                Owner = window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // GetObject returns null for a missing resource, which is handled below; a resource of
            // another type makes the cast throw.
            var historyBytes = (byte[])Properties.Resources.ResourceManager.GetObject("HistoryData");
            if (historyBytes == null)
            {
                ViewModel.AllowDrop = true;
                return;
            }
            // The bytes are decoded as UTF-8 and encoded again, so LoadHistory reads a UTF-8
            // stream.
            var text = Encoding.UTF8.GetChars(historyBytes);
            historyWindow.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            // ShowDialog blocks until the history window closes, so drop stays off until then.
            historyWindow.ShowDialog();
            ViewModel.AllowDrop = true;
        }
    }
}
