/*
 * Base for menu-linked commands, where the MenuItemType key ties each command to an entry in
 * ViewModel.Commands whose IsEnabled is set by SetEnabled. CanExecuteChanged subscriptions are
 * forwarded to CommandManager.RequerySuggested and also recorded in TempEventHandler.
 * ClearOldEvent can then unsubscribe all but the most recent handler. SetEnabled returns its
 * argument, so CanExecute can return its result directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 選項圖示指令
    /// </summary>
    public abstract class Abstract_MenuItemCommand : Abstract_GuiCommand
    {
        /// <summary>
        /// 暫時性事件處理器
        /// </summary>
        protected List<EventHandler> TempEventHandler { get; set; } = new List<EventHandler>();
        
        /// <summary>
        /// 基底專供用來執行基本動作的控制項
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="menuItemType">指令鍵值</param>
        protected Abstract_MenuItemCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel)
        {
            // 設定命令鍵值
            MenuItemType = menuItemType;
        }

        /// <summary>
        /// 設定是否啟用
        /// </summary>
        protected bool SetEnabled(bool enabled)
        {
            // 設定啟用狀態
            if (ViewModel.Commands != null && ViewModel.Commands.ContainsKey(MenuItemType))
                ViewModel.Commands[MenuItemType].IsEnabled = enabled;

            // 回應狀態
            return enabled;
        }

        /// <summary>
        /// 當定義在實作此介面類別中時發生的事件，而且當影響是否應該執行該命令的變化發生時。
        /// </summary>
        /// <returns>
        /// 如何已發生。
        /// </returns>
        public override event EventHandler CanExecuteChanged
        {
            // The list is recreated if a subclass has set it to null. Every handler is appended,
            // so the same handler added twice is stored twice.
            add
            {
                // 轉發事件
                CommandManager.RequerySuggested += value;

                // 是否為 null
                if(TempEventHandler == null)
                    TempEventHandler = new List<EventHandler>();

                // 暫存事件處理
                TempEventHandler.Add(value);
            }
            // List.Remove drops only the first stored occurrence of the handler.
            remove
            {
                // 事件移除
                CommandManager.RequerySuggested -= value;

                // 存在暫存檔內
                if(TempEventHandler.Contains(value))
                    // 移除這個事件處理
                    TempEventHandler.Remove(value);
            }
        }

        /// <summary>
        /// 功能表項目規定鍵值
        /// </summary>
        protected MenuItemType MenuItemType { get; }

        /// <summary>
        /// 清除舊事件｜判斷式：事件筆數大於1
        /// </summary>
        protected bool ClearOldEvent()
        {
            // True is returned only if at least one handler was removed.
            var clear = false;
            // Removes from the front, oldest first, and each pass goes through the remove
            // accessor, which shrinks the list by one. The loop therefore ends with exactly the
            // newest handler left. With three handlers, two are removed and true is returned; with
            // one or none, nothing changes and false is returned.
            while (TempEventHandler.Count > 1)
            {
                // 有存到事件
                CanExecuteChanged -= TempEventHandler[0];

                // 已刪除
                clear = true;
            }

            // 回應是否已刪除
            return clear;
        }
    }
}
