/*
 * Command bound to one toolbar button that opens that button's drop-down menu when executed,
 * ignoring its parameter.
 */
using Quaneno.SpiEncoder.Gui;
using ToolBarButton = Quaneno.Gui.Wpf.ToolBarButton;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 工具列的下拉按鈕被按下的時候叫用的指令
    /// </summary>
    internal class ToolStripDropDownCommand : ICommands
    {
        /// <summary>
        /// Fixed at construction, so every Execute acts on this one button.
        /// </summary>
        private readonly ToolBarButton _toolBarButton;

        /// <summary>
        /// 工具列的下拉按鈕被按下的時候叫用的指令
        /// </summary>
        public ToolStripDropDownCommand(ToolBarButton obj)
        {
            _toolBarButton = obj;
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // Delegates entirely to the button, so what appears depends on its drop-down items at
            // the moment of the click.
            _toolBarButton.ShowDropDownMenuItem();
        }
    }
}
