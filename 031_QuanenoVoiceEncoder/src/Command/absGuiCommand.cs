/*
 * Base for the program's WPF commands: subclasses implement Execute and CanExecute and read the
 * ViewModel passed to the constructor. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so subscribers hear every WPF requery, such as one started by
 * CommandManager.InvalidateRequerySuggested. Each added handler is also recorded in
 * TempEventHandler, so a subclass can call ClearOldEvent to drop all but the newest.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// <see cref="ICommand"/>的Abstract占位類別
    /// </summary>
    /// <remarks>預先處理CanExecuteChanged的event方問模式</remarks>
    public abstract class absGuiCommand : ICommand
    {
        /// <summary>
        /// Handlers in the order they were added, oldest first; the list also keeps strong
        /// references to them, while RequerySuggested holds its handlers only weakly.
        /// </summary>
        protected List<System.EventHandler> TempEventHandler;

        /// <summary>
        /// 透過<see cref="ICommand"/>的Execute
        /// </summary>
        /// <param name="parameter">參數</param>
        public abstract void Execute(object parameter);

        /// <summary>
        /// 透過<see cref="ICommand"/>的CanExecute
        /// </summary>
        /// <param name="parameter">參數</param>
        /// <returns></returns>
        public abstract bool CanExecute(object parameter);

        /// <summary>
        /// viewmodel
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="viewModel">viewmodel</param>
        protected absGuiCommand(ViewModel viewModel)
        {
            TempEventHandler = new List<System.EventHandler>();
            ViewModel = viewModel;
        }

        /// <summary>
        /// 於<see cref="ICommand.CanExecuteChanged"/>對覆寫add與remove
        /// </summary>
        /// <remarks>繼承時需自幸對CanExecuteChanged呼叫 <see cref="ClearOldEvent"/> 方法以清除舊的訂閱</remarks>
        public event System.EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;

                if (TempEventHandler == null)
                {
                    TempEventHandler = new List<System.EventHandler>();
                }

                TempEventHandler.Add(value);
            }
            remove
            {
                CommandManager.RequerySuggested -= value;

                if (TempEventHandler.Contains(value))
                {
                    TempEventHandler.Remove(value);
                }
            }
        }

        /// <summary>
        /// 清除舊event訂閱
        /// </summary>
        /// <returns>是否進行刪除</returns>
        protected bool ClearOldEvent()
        {
            bool del = false;
            // Each pass removes element 0 through the remove accessor, leaving only the newest
            // handler. Example: with A, B, C listed, A and B go, C stays and true is returned;
            // with zero or one handler, false is returned.
            while (TempEventHandler.Count > 1)
            {
                CanExecuteChanged -= TempEventHandler[0];
                del = true;
            }

            return del;
        }
    }
}
