/*
 * Drop-down list on the toolbar whose selection changes run a command created by
 * MenuCommandFactory. The combo box itself is passed as the command's Owner, so the command can
 * read the chosen item. Visibility follows the command's IsVisible.
 */
using Quaneno.Action.Commands.Menu;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
    public class ToolBarComboBoxCommand : NoWheelToolstripComboBox, IStatusUpdate
    {
        public object Caller { get; }

        private readonly ICommand menuCommand;

        public ToolBarComboBoxCommand(object caller, MenuCommandType type, string[] datas, string toolTip)
        {
            base.RightToLeft = RightToLeft.Inherit;
            Caller = caller;
            ToolTipText = toolTip;

            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Size = new Size(30, this.Height);
            this.Font = new Font("Arial", 9F, FontStyle.Regular);

            // The command is created before the items are added, so a selection change from
            // SelectedIndex = 0 finds it ready.
            menuCommand = MenuCommandFactory.Create(type);

            // With null or empty data the list stays empty and nothing is selected.
            if ((datas?.Length ?? 0) != 0)
            {
                Items.AddRange(datas);
                SelectedIndex = 0;
            }       

            UpdateStatus();
        }

        public virtual void UpdateStatus()
        {

            bool isVisiable = true;

            if (menuCommand is IMenuCommand)
            {
                isVisiable = ((IMenuCommand)menuCommand).IsVisible;
            }

            Visible = isVisiable;
            // Enabled is set to true here regardless of the command, unlike the button and label
            // wrappers.
            Enabled = true;
        }

        public virtual void UpdateText()
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (menuCommand != null)
            {
                menuCommand.Owner = this;
                menuCommand.Run();
            }
        }
    }
}
