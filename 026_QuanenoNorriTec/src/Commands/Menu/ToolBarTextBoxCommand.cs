/*
 * A toolbar text box that hands clicks, typing and finished edits to the command
 * MenuCommandFactory makes for its type. Clicks run the command with caller as Owner. Key presses
 * and loss of focus reach only a command that is an AbstractToolBarCommand, which can swallow
 * characters and receives the final text. Enablement follows IMenuCommand.IsEnabled when the
 * command implements it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class ToolBarTextBoxCommand : ToolStripTextBox, IStatusUpdate
    {
        private readonly object caller;
        private readonly ICommand menuCommand;

        public ToolBarTextBoxCommand(object caller, MenuCommandType type, string text, string toolTip) : this(caller, type, text, toolTip, null) { }
        public ToolBarTextBoxCommand(object caller, MenuCommandType type, string text, string toolTip, Image img)
        {
            this.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            // The padding offsets the text inside the toolbar slot: 3 left, 2 top, 1 right, 1
            // bottom.
            this.Padding = new Padding(3, 2, 1, 1);

            this.ToolTipText = toolTip;
            this.menuCommand = MenuCommandFactory.Create(type);
            if (text != null && text.Length > 0) { this.Text = text; }
            if (img != null) {  this.Image = img; }
            UpdateStatus();
            UpdateText();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (this.menuCommand != null) { this.menuCommand.Owner = this.caller; this.menuCommand.Run(); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The command's OnKeyPress result becomes e.Handled. When it is true, the character is
            // kept out of the text box. Run is not called on this path.
            base.OnKeyPress(e);
            if (this.menuCommand != null)
            {
                this.menuCommand.Owner = this.caller;
                if ((object)this.menuCommand is AbstractToolBarCommand)
                {
                    e.Handled = ((AbstractToolBarCommand)(object)this.menuCommand).OnKeyPress(e);
                }
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Sends the edited text to the command when focus leaves, which commits the edit. The
            // is test is false for a null command, so no separate null check is needed. Owner is
            // not reassigned here.
            base.OnLostFocus(e);
            if ((object)this.menuCommand is AbstractToolBarCommand)
            {
                ((AbstractToolBarCommand)(object)this.menuCommand).TextChanged(this.Text);
            }
        }
        #region IStatusUpdate メンバ
        /// <summary>
        /// The box is always made visible. Enablement comes from IMenuCommand.IsEnabled when the
        /// command implements it.
        /// </summary>
        public virtual void UpdateStatus()
        {
            bool isEnabled = true;
            if (isEnabled && menuCommand != null && (object)menuCommand is IMenuCommand)
            { isEnabled = ((IMenuCommand)(object)menuCommand).IsEnabled;}
            Visible = true;
            Enabled = isEnabled;
        }

        public virtual void UpdateText()
        {

        }

        /// <summary>
        /// The getter re-reads IsEnabled on every access, so the command decides what it reports.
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
        #endregion
    }
}
