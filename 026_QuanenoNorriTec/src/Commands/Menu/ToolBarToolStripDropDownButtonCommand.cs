/*
 * A toolbar drop-down button whose list comes from MenuSubItemFactory for the same type and
 * caller, rebuilt each time the list opens. Clicking the button itself also runs its own command
 * from MenuCommandFactory. Enablement follows IMenuCommand.IsEnabled. UpdateText refreshes each
 * child MenuCommand and pushes the button's text into the command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ToolBarToolStripDropDownButtonCommand : ToolStripDropDownButton, IStatusUpdate
    {
        private readonly object caller;
        private readonly ICommand menuCommand;
        private readonly MenuCommandType type;

        /// <summary>
        /// The getter re-reads IsEnabled on every access, so it reports the command's state rather
        /// than the value UpdateStatus assigned.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                bool enabled = true;
                if (this.menuCommand != null && (object)this.menuCommand is IMenuCommand)
                { enabled &= ((IMenuCommand)(object)this.menuCommand).IsEnabled; }
                return enabled;
            }
        }

        /// <summary>
        /// The type must be one of the group types MenuSubItemFactory handles, or the list gets no
        /// items. UpdateText runs before the first UpdateDropDownList, so that call finds no child
        /// items to refresh.
        /// </summary>
        public ToolBarToolStripDropDownButtonCommand(object caller, MenuCommandType type, String text, string toolTip, Image img)
        {
            this.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            this.type = type;
            this.ToolTipText = toolTip;
            this.menuCommand = MenuCommandFactory.Create(type);
            if (text != null && text.Length > 0) {  this.Text = text; }
            if (img != null) { this.Image = img; }
            UpdateStatus();
            UpdateText();
            
            UpdateDropDownList();
        }

        #region IStatusUpdate メンバ
        public virtual void UpdateStatus()
        {
            bool isEnabled = true;
            if (isEnabled && menuCommand != null && (object)menuCommand is IMenuCommand)
            { isEnabled = ((IMenuCommand)(object)menuCommand).IsEnabled;}

            Visible = true;
            Enabled = isEnabled;
        }

        /// <summary>
        /// Text flows from this button into the command here, unlike ToolBarButtonCommand, which
        /// copies its Text into the tooltip.
        /// </summary>
        public virtual void UpdateText() 
        {
            foreach (System.Windows.Forms.ToolStripItem item in this.DropDownItems)
            {
                if (item is MenuCommand)
                {
                    (item as MenuCommand).UpdateText();
                }
            }
            if (this.menuCommand != null && (object)this.menuCommand is IMenuCommand)
            {
                ((IMenuCommand)(object)this.menuCommand).Text = this.Text;
            }
        }

        #endregion

        private void UpdateDropDownList() 
        {
            // A null or empty result keeps the existing items rather than clearing them. For
            // example, a Recent Files list that comes back empty leaves the last-shown paths in
            // place. A non-empty result replaces the whole list with new items and new images.
            ToolStripItem[] Datas = MenuSubItemFactory.Create(this.caller, this.type);
            if (Datas != null && Datas.Length > 0)
            {
                DropDownItems.Clear();
                DropDownItems.AddRange(Datas);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // A click on the button body runs the button's own command, separate from any item in
            // the list.
            if (this.menuCommand != null) { this.menuCommand.Owner = this.caller; this.menuCommand.Run(); }
        }

        protected override void OnDropDownShow(EventArgs e)
        {
            // Rebuilding before base.OnDropDownShow puts the new items in place before the list is
            // shown.
            UpdateDropDownList();
            base.OnDropDownShow(e);
        }
    }
}
