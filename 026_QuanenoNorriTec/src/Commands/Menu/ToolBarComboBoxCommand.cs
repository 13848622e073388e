/*
 * A toolbar combo box whose selection changes run the command MenuCommandFactory makes for its
 * type. Visibility follows IMenuCommand.IsVisible when the command implements it, and the box
 * itself is always set enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ToolBarComboBoxCommand : NoWheelToolstripComboBox, IStatusUpdate
    {
        private object caller;
        private readonly ICommand menuCommand;

        public ToolBarComboBoxCommand(object caller, MenuCommandType type, String[] datas, string toolTip) 
        {
            this.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            this.ToolTipText = toolTip;
            // menuCommand is assigned before the first item is selected, so any selection
            // notification raised by SelectedIndex = 0 can already reach it. Null or empty datas
            // leave the box with no items and no selection.
            this.menuCommand = MenuCommandFactory.Create(type);

            if (datas != null && datas.Length > 0)
            {
                Items.AddRange(datas);
                SelectedIndex = 0; 
            }
            UpdateStatus();
        }

        #region IStatusUpdate メンバ
        public virtual void UpdateStatus()
        {

            bool isVisible = true;
            if (isVisible && menuCommand != null && (object)menuCommand is IMenuCommand)
            { isVisible = ((IMenuCommand)(object)menuCommand).IsVisible; }
            Visible = isVisible; 
            Enabled = true; 
        }

        public virtual void UpdateText()
        {

        }

        #endregion

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (this.menuCommand != null)
            {
                // Unlike the other toolbar commands, Owner here is the combo box itself rather
                // than caller, so the command receives the control whose selection changed.
                this.menuCommand.Owner = this;
                this.menuCommand.Run();
            }
        }
    }
}
