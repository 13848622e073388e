/*
 * Resets the action-change dialog's entries to their default arrangement by calling
 * Iinitialization with two nulls. Its enablement check mirrors the cancel command and needs a
 * Window parameter that is still connected to a presentation source.
 */
using System.Windows;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 清除指令 - 活動變化
    /// </summary>
    internal class Gui_ActionChange_DefaultCommand : Abstract_MenuItemCommand
    {
        /// <summary>
        /// WPF視窗
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// 預設變更載入
        /// </summary>
        public Gui_ActionChange_DefaultCommand(ViewModel viewModel) : base(viewModel,MenuItemType.ActionChange_Default)
        {

        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override void Execute(object parameter)
        {
            // 預設排列
            ViewModel.ActionChangeViewModel.Iinitialization(null, null);
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // Window is captured only for this check, and Execute does not use it. A disconnected
            // window triggers ClearOldEvent so handlers from earlier bindings stop piling up. Each
            // SetEnabled call also updates the matching entry in ViewModel.Commands.
            try
            {
                // 視窗轉換
                Window = parameter as Window;
                // 圖示化應為無法反應
                if (Window != null && PresentationSource.FromVisual(Window) == null)
                {
                    // 刪除舊事件
                    ClearOldEvent();
                    // 回應狀態
                    return SetEnabled(false);
                }
                // 回應狀態
                return SetEnabled(Window != null);
            }
            catch
            {
                // 回應狀態
                return SetEnabled(false);
            }
        }
    }
}
