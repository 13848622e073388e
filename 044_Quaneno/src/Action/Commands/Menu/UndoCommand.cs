/*
 * Undoes the last change in a QColorDialog owner. The item is enabled only while the owner is such
 * a dialog and reports CanUndo, mirroring RedoCommand with CanRedo.
 */
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 撤销命令。
    /// </summary>
    public class UndoCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            // Other owners skip the call, so Run has no effect for them.
            QColorDialog qColorDlg = Owner as QColorDialog;
            if (null != qColorDlg)
            {
                QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                qColorDlgContainer.Undo();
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
                // An owner that is not a QColorDialog disables the item, whatever its state.
                QColorDialog qColorDlg = Owner as QColorDialog;
                if (null != qColorDlg)
                {
                    QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                    return qColorDlgContainer.CanUndo;
                }
                return false;
            }
        }
    }
}
