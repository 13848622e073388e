/*
 * A toolbar button that runs the command MenuCommandFactory creates for its type. A click runs
 * that command with the stored caller as Owner. UpdateStatus copies enabled and checked state from
 * the command when it implements IMenuCommand. The Enabled getter asks the command each time, so
 * it reports the command's state rather than the value last assigned.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class ToolBarButtonCommand : ToolStripButton, IStatusUpdate
	{
        private readonly object caller;
        private readonly ICommand menuCommand;

        public MenuCommandType CommandType { get; private set; }

        public ToolBarButtonCommand(object caller, MenuCommandType type, string label) : this(caller, type, label, null) { }
        /// <summary>
        /// Loop and EditMode buttons become toggles. A null or empty label leaves Text unchanged.
        /// The two final calls give the button its first state and a tooltip equal to its label.
        /// </summary>
        public ToolBarButtonCommand(object caller, MenuCommandType type, string label, Image img)
		{
            this.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            this.CommandType = type;

            if (type == MenuCommandType.Loop ||
                type == MenuCommandType.EditMode)
            {
                this.CheckOnClick = true;
            }
            this.menuCommand = MenuCommandFactory.Create(type);
            if (label != null && label.Length > 0)
            {
                Text = label;
            }
            if (img != null)
            {
                this.Image = img;
            }
            UpdateStatus();
            UpdateText();
		}
        protected override void OnClick(EventArgs e)
        {
            // The base call goes first so Click subscribers fire before the command runs. Owner is
            // reassigned just before each Run.
            base.OnClick(e);
            if (this.menuCommand != null)
            {
                this.menuCommand.Owner = this.caller;
                this.menuCommand.Run();
            }
        }

        #region IStatusUpdate メンバ
        /// <summary>
        /// Without an IMenuCommand the button stays enabled and unchecked. Checked is refreshed
        /// only here, so between calls it changes only through CheckOnClick.
        /// </summary>
        public virtual void UpdateStatus()
        {
            bool isEnabled = true;
            bool isChecked = false;
            if (isEnabled && menuCommand  != null && (object)menuCommand is IMenuCommand)
            { isEnabled = ((IMenuCommand)(object)menuCommand).IsEnabled; isChecked = ((IMenuCommand)(object)menuCommand).IsChecked;}
            Visible = true;
            Enabled = isEnabled;
            Checked = isChecked; 
        }

        /// <summary>
        /// Call this after changing Text so the tooltip stays equal to the label.
        /// </summary>
        public virtual void UpdateText()
        {
            this.ToolTipText = this.Text;
        }

        public override bool Enabled
        {
            get
            {
                bool enabled = true;
                if (this.menuCommand != null && (object)this.menuCommand is IMenuCommand)
                { enabled &= ((IMenuCommand)(object)this.menuCommand).IsEnabled;}
                return enabled;
            }
        }

        #endregion
    }
}
