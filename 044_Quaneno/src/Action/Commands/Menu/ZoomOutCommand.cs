/*
 * Zooms a QColorDialog owner out by calling ZoomOut. The item is enabled only while the owner is
 * such a dialog and reports CanZoomOut, so the dialog decides when no further zoom is allowed.
 */
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 缩小命令。
    /// </summary>
    public class ZoomOutCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            // Any other owner leaves Run without effect.
            QColorDialog qColorDlg = Owner as QColorDialog;
            if (null != qColorDlg)
            {
                QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                qColorDlgContainer.ZoomOut();
            }
            else
            {
            }
        }

        /// <summary>
        /// 是否可用。
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                // An owner that is not a QColorDialog disables the item.
                QColorDialog qColorDlg = Owner as QColorDialog;
                if (null != qColorDlg)
                {
                    QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                    return qColorDlgContainer.CanZoomOut;
                }
                return false;
            }
        }
    }
}
