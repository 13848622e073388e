using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 除錯指令類別
    /// </summary>
    internal class DebugCommand:Abstract_GuiCommand
    {
        /// <summary>
        /// 除錯指令
        /// </summary>
        public DebugCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override void Execute(object parameter)
        {
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // 回應狀態
            return true;
        }
    }
}
