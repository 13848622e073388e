using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// アプリ終了イベント
    /// </summary>
    internal class ExitCommand : ICommands
    {
        /// <summary>
        /// ダウンロード実行中判定
        /// </summary>
        protected bool Run { get; private set; }

        /// <summary>
        /// ProjectのViewModel
        /// </summary>
        protected ViewModel ViewModel { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal ExitCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// ツール終了
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            FormSingleton.MainForm.Close();
        }

        /// <summary>
        /// 是否允许执行
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            // The application cannot be closed while the connection is busy.
            return base.CanExecute(parameter) && !ViewModel.Project.Connection.IsBusy;
        }
    }
}
