/*
 * Applies the preview channel chosen in a toolbar combo box to the QColorDialog behind that combo
 * box.
 */
using Quaneno.Action.Gui.ActionComponent.Dialog;
using System;
using Quaneno.Action.Commands.ToolBar;
using Quaneno.Action.Gui.QColor;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// RGB开关命令。
    /// </summary>
    public class RGBSwitchCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            // Owner must be a ToolBarComboBoxCommand whose Text is exactly the name of a
            // PreviewRGB member. Enum.Parse is case-sensitive in this form and throws for any
            // other text.
            ToolBarComboBoxCommand comboboxCommand = Owner as ToolBarComboBoxCommand;
            PreviewRGB preRgb = (PreviewRGB)Enum.Parse(typeof(PreviewRGB), comboboxCommand.Text);
            QColorDialog qColorDlg = comboboxCommand.Caller as QColorDialog;
            if (null != qColorDlg)
            {
                QColorDialog qColorDlgContainer = qColorDlg as QColorDialog;
                // PreviewDisplay is assigned only when it differs, so choosing the current entry
                // again changes nothing.
                if (qColorDlgContainer.PreviewDisplay != preRgb)
                    qColorDlgContainer.PreviewDisplay = preRgb;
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
            get { return true; }
        }
    }
}
