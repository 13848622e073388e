/*
 * Toolbar button that drives a command built by MenuCommandFactory from a MenuCommandType. The
 * constructor creates the command, applies the label and image, then pulls state from the command.
 * A click sets the command's Owner to the caller and runs it. UpdateStatus and the Enabled getter
 * mirror the command's IMenuCommand flags, and the tooltip copies the button text.
 */
using Quaneno.Action.Commands.Menu;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
    public class ToolBarButtonCommand : ToolStripButton, IStatusUpdate
    {
        public MenuCommandType CommandType { get; }   
        
        private readonly object caller;
        private readonly ICommand menuCommand;

        public ToolBarButtonCommand(object caller, MenuCommandType type, string label) : this(caller, type, label, null)
        {
        }

        public ToolBarButtonCommand(object caller, MenuCommandType type, string label, Image img)
        {
            base.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            this.CommandType = type;

            menuCommand = MenuCommandFactory.Create(type);
            menuCommand.Owner = caller;

            if (label?.Length > 0)
                Text = label;

            if (img != null)
            {
                Image = img;
            }

            // UpdateText runs after Text is set so the tooltip repeats the label; an empty or null
            // label leaves both at their defaults.
            UpdateStatus();
            UpdateText();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (menuCommand != null)
            {
                // Owner is assigned again before each run so the command always sees this button's
                // caller.
                menuCommand.Owner = caller;
                menuCommand.Run();
            }
        }

        public virtual void UpdateStatus()
        {
            bool status = true;
            bool isChecked = false;

            if (menuCommand is IMenuCommand command)
            {
                status = command.IsEnabled;
                isChecked = command.IsChecked;
            }

            // Visible is forced to true; without an IMenuCommand the button is enabled and
            // unchecked.
            Visible = true;
            Enabled = status;
            Checked = isChecked;
        }
        public virtual void UpdateText()
        {
            ToolTipText = Text;
        }

        /// <summary>
        /// Only the getter is overridden: assignments still go to the base setter, but reads report
        /// the command's IsEnabled, or true when it is not an IMenuCommand.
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
