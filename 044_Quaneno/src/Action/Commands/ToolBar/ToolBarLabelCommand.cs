/*
 * Toolbar label that runs a command built by MenuCommandFactory when clicked, with the caller as
 * the command's Owner. The shorter constructors pass a null tooltip and image down to the full
 * one, which ends by pulling enabled and visible state from the command. Unlike the button, its
 * visibility follows IsVisible, and it has no checked state.
 */
using Quaneno.Action.Commands.Menu;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
    public class ToolBarLabelCommand : ToolStripLabel, IStatusUpdate
    {       
        private readonly object caller;
        private readonly ICommand menuCommand;

        public ToolBarLabelCommand(object caller, MenuCommandType type, string text) : this(caller, type, text, null)
        {
        }

        public ToolBarLabelCommand(object caller, MenuCommandType type, string text, string toolTip) : this(caller, type, text, toolTip, null)
        {
        }

        public ToolBarLabelCommand(object caller, MenuCommandType type, string text, string toolTip, Image img)
        {
            base.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            AutoSize = true;
            ToolTipText = toolTip;

            menuCommand = MenuCommandFactory.Create(type);

            // An empty or null text leaves the label text at its default.
            if (text?.Length > 0)
                Text = text;

            if (img != null)
            {
                Image = img;
            }

            UpdateStatus();
            UpdateText();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (menuCommand != null)
            {
                // Owner is reset before every run so the command sees this label's caller.
                menuCommand.Owner = caller;
                menuCommand.Run();
            }
        }
        /// <summary>
        /// When the command is not an IMenuCommand, the label is shown and enabled.
        /// </summary>
        public virtual void UpdateStatus()
        {
            bool status = true;
            if (menuCommand is IMenuCommand)
            {
                status = ((IMenuCommand)menuCommand).IsEnabled;
            }

            bool isvisible = true;
            if (menuCommand is IMenuCommand)
            {
                isvisible = ((IMenuCommand)menuCommand).IsVisible;
            }

            Visible = isvisible;
            Enabled = status;
        }
        /// <summary>
        /// Does nothing: the label's tooltip comes only from the constructor argument.
        /// </summary>
        public virtual void UpdateText()
        {
        }
        /// <summary>
        /// Reads report the command's IsEnabled, or true when it is not an IMenuCommand; the
        /// assignment in UpdateStatus still reaches the base setter.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                bool enabled = true;

                if (menuCommand is IMenuCommand)
                {
                    enabled &= ((IMenuCommand)menuCommand).IsEnabled;
                }
                return enabled;
            }

        }
    }
}
