using System;
using System.Windows.Input;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 指令物件
    /// </summary>
    public abstract class Abstract_GuiCommand : ICommand
    {
        /// <summary>
        /// 執行動作
        /// </summary>
        public abstract void Execute(object parameter);

        /// <summary>
        /// 執行動作
        /// </summary>
        public abstract bool CanExecute(object parameter);

        /// <summary>
        /// 視圖模型
        /// </summary>
        protected ViewModel ViewModel { get; private set; }

        #region Methods

        /// <summary>
        /// 預設指令
        /// </summary>
        protected Abstract_GuiCommand(ViewModel viewModel) 
        {
            // 獲取UI 視圖模型
            ViewModel = viewModel;
        }

        #endregion

        /// <summary>
        /// 當定義在實作此介面類別中時發生的事件，而且當影響是否應該執行該命令的變化發生時。
        /// </summary>
        /// <returns>
        /// 如何已發生。
        /// </returns>
        public virtual event EventHandler CanExecuteChanged
        {
            // The event is never raised directly. Handlers are called whenever WPF requeries, for
            // example after InvalidateRequerySuggested.
            add
            {
                // 轉發事件
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                // 轉發事件
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
