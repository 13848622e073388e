/*
 * Records in the view model's ConfirmDataGridCell flag whether the mouse pointer has left a combo
 * box while its drop-down is open; the drop-down-closed command reads that flag. The parameter is
 * a two-element array with the property-change event arguments first and the combo box second.
 * CanExecute stores both for Execute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class ComboBox_IsMouseDirectlyOverChangedCommand : Abstract_GuiCommand
    {
        /// <summary>
        /// Filled by CanExecute from element 0 of the parameter array.
        /// </summary>
        protected internal DependencyPropertyChangedEventArgs DependencyPropertyChangedEventArgs { get; private set; }


        /// <summary>
        /// Filled by CanExecute from element 1 of the parameter array.
        /// </summary>
        protected internal ComboBox ComboBox { get; private set; }

        /// <summary>
        /// 滑鼠是否直接位於下拉選單上方的變更指令
        /// </summary>
        public ComboBox_IsMouseDirectlyOverChangedCommand(ViewModel viewModel) : base(viewModel)
        {

        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override void Execute(object parameter)
        {
            // Drop is disabled while the flag is updated and re-enabled in finally. Only
            // IsMouseDirectlyOver changes touch the flag. It becomes true when the new value is
            // false and the drop-down is open: the pointer leaving the box while the list is shown
            // gives true, and the pointer entering it gives false.
            try
            {
                // 檢查
                if (!CanExecute(parameter))
                    // 拋出例外狀況
                    throw new Exception();

                // 禁止拖放
                ViewModel.AllowDrop = false;

                // 游標在指裡面：偵測
                if (DependencyPropertyChangedEventArgs.Property == UIElement.IsMouseDirectlyOverProperty)
                    // 資料校正
                    ViewModel.ConfirmDataGridCell = (!(bool)DependencyPropertyChangedEventArgs.NewValue&&ComboBox.IsDropDownOpen);
            }
            catch
            {
                // 不需要額外處置
            }
            finally
            {
                // 啟用拖放
                if (ViewModel != null)
                    ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // 來源檢查
            object[] objects = parameter as object[];
            // 陣列長度
            if (objects == null || objects.Length != 2)
                // 無資源
                return false;
            // 型別定義
            ComboBox = objects[1] as ComboBox;
            // 有正確的命令列傳輸格式
            if (ComboBox == null)
                // 執行失敗
                return false;
            // DependencyPropertyChangedEventArgs is a struct, so an as-cast cannot be used. A
            // failed unboxing cast, including one on null, is caught and reported as not
            // executable.
            try
            {
                // 屬性變更事件引數
                DependencyPropertyChangedEventArgs = (DependencyPropertyChangedEventArgs)objects[0];
            }
            catch
            {
                // 資訊傳輸格式不符
                return false;
            }
            // 執行成功
            return true;
        }
    }
}
