/*
 * A toolbar label whose click runs the command MenuCommandFactory makes for its type, with the
 * stored caller as Owner. UpdateStatus takes both visibility and enablement from the command when
 * it implements IMenuCommand. Otherwise the label is shown and enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Quaneno.NorriTec.Commands.Menu
{
    public class ToolBarLabelCommand : ToolStripLabel, IStatusUpdate
    {
        private readonly object caller;
        private readonly ICommand menuCommand;

        /// <summary>
        /// The shorter constructors chain to the full one, passing null for the tooltip and then
        /// for the image.
        /// </summary>
        public ToolBarLabelCommand(object caller, MenuCommandType type, string text) : this(caller, type, text, null) { }
        public ToolBarLabelCommand(object caller, MenuCommandType type, string text, string toolTip) : this(caller, type, text, toolTip, null) { }
        public ToolBarLabelCommand(object caller, MenuCommandType type, string text, string toolTip, Image img)
		{
            this.RightToLeft = RightToLeft.Inherit;
            this.caller = caller;
            // AutoSize lets the label resize to fit whatever Text is set below.
            this.AutoSize = true;
            this.ToolTipText = toolTip;
            this.menuCommand = MenuCommandFactory.Create(type);
            if (text != null && text.Length > 0)
            {
                Text = text;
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
            base.OnClick(e);
            if (this.menuCommand != null)
            {
                // Owner is set immediately before Run on every click.
                this.menuCommand.Owner = this.caller;
                this.menuCommand.Run();
            }
        }

        #region IStatusUpdate メンバ
        /// <summary>
        /// Each flag starts true and is replaced only when the command is an IMenuCommand. For
        /// example, IsVisible false with IsEnabled true hides the label while still marking it
        /// enabled.
        /// </summary>
        public virtual void UpdateStatus()
        {
            bool isEnabled = true;
            if (isEnabled && menuCommand != null && (object)menuCommand is IMenuCommand)
            { isEnabled = ((IMenuCommand)(object)menuCommand).IsEnabled; }

            bool isVisible = true;
            if (isVisible && menuCommand != null && (object)menuCommand is IMenuCommand)
            { isVisible = ((IMenuCommand)(object)menuCommand).IsVisible; }

            Visible = isVisible;
            Enabled = isEnabled;
        }

        public virtual void UpdateText()
        {

        }

        /// <summary>
        /// The getter re-reads IsEnabled on every access, so it ignores the value UpdateStatus last
        /// assigned.
        /// </summary>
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
