/*
 * Closes the action-change dialog with a false DialogResult when its cancel item is invoked.
 * CanExecute takes the Window from the parameter and keeps the linked menu entry's enabled state
 * in step through SetEnabled.
 */
using System.Windows;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 取消指令 - 活動變化
    /// </summary>
    internal class Gui_ActionChange_CancelCommand : Abstract_MenuItemCommand
    {
        /// <summary>
        /// WPF視窗
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// 預設變更載入
        /// </summary>
        public Gui_ActionChange_CancelCommand(ViewModel viewModel) : base(viewModel,MenuItemType.ActionChange_Cancel)
        {

        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override void Execute(object parameter)
        {
            // 已被圖示化應為無法反應
            if (Window == null)
                return;
            // 對話按鈕結果值
            Window.DialogResult = false;
            // 關閉
            Window.Close();
            // 結束
            return;
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // A window with no presentation source, such as one not shown or already closed, is
            // treated as unusable. Older CanExecuteChanged handlers are dropped through
            // ClearOldEvent and the command disables itself. Execute relies on the Window stored
            // here and does nothing when it is null. Any exception also disables the command.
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
