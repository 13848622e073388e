/*
 * Calls Reverse on a QColorDialog owner and does nothing for any other owner.
 */
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 倒序命令。
    /// </summary>
    public class ReverseCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            QColorDialog qColorDlg = Owner as QColorDialog;
            if (null != qColorDlg)
            {
                QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                qColorDlgContainer.Reverse();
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
            // The item is enabled whatever the owner, unlike Undo and Redo, which ask the dialog
            // first.
            get { return true; }
        }
    }
}
