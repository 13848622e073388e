/*
 * Closes the window passed as the command parameter, and does nothing when the parameter is not a
 * Window.
 */
using System.Windows;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// アプリケーションを閉じます。
    /// </summary>
    class ExitCommand : ICommands
    {
        /// <summary>
        /// 表示物を操作するViewModelを取得します。
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        internal ExitCommand(ViewModel viewModel)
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
            // AllowDrop is switched off and straight back on, so it always ends true before the
            // window closes.
            ViewModel.AllowDrop = true;
            window.Close();
        }
    }
}
