/*
 * Pastes into a GammaAdjustDialog owner by calling its Paste method; with any other owner Run does
 * nothing.
 */
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 粘贴命令。
    /// </summary>
    public class PasteCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            GammaAdjustDialog gammaAdjustDialog = Owner as GammaAdjustDialog;
            if (null != gammaAdjustDialog)
            {
                GammaAdjustDialog gammaAdjustDlgContainer = gammaAdjustDialog as GammaAdjustDialog;
                gammaAdjustDlgContainer.Paste();
            }
        }

        /// <summary>
        /// 是否可用。
        /// </summary>
        public override bool IsEnabled
        {
            // The item is enabled whatever the owner, so it stays clickable even when Run will do
            // nothing.
            get { return true; }
        }
    }
}
