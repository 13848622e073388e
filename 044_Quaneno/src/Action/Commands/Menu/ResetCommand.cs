/*
 * Resets whichever of two dialogs owns the command. A QColorDialog owner is restored through
 * Restore, and a GammaAdjustDialog owner has its current adjust curve reset. Other owners are
 * ignored.
 */
using Quaneno.Action.Commands.ToolBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 重置命令。
    /// </summary>
    public class ResetCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            // The color dialog is checked first; the gamma branch runs only when Owner is not a
            // QColorDialog.
            QColorDialog qColorDlg = Owner as QColorDialog;
            if (null != qColorDlg)
            {
                QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                qColorDlgContainer.Restore();
            }
            else
            {
                GammaAdjustDialog gammaAdjustDialog = Owner as GammaAdjustDialog;
                if (null != gammaAdjustDialog)
                {
                    GammaAdjustDialog gammaAdjustDlgContainer = gammaAdjustDialog as GammaAdjustDialog;
                    gammaAdjustDlgContainer.ResetCurrentAdjustCurve();
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 是否可用。
        /// </summary>
        public override bool IsEnabled
        {
            // The item is always enabled, even for owners that Run ignores.
            get { return true; }
        }
    }
}
