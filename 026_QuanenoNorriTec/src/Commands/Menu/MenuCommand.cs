/*
 * A menu item that wraps a command object created from its MenuCommandType. The constructor names
 * the item, builds the command, fills the drop-down and syncs state. A click hands the caller to
 * the command as Owner and runs it. UpdateStatus and UpdateText walk nested MenuCommand items
 * recursively: they pull enabled and checked state from the command and push the item's text into
 * it.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class MenuCommand : ToolStripMenuItem, IStatusUpdate
    {
        private readonly object caller;
        protected ICommand command;
        private readonly MenuCommandType type;

		public MenuCommand(object caller, MenuCommandType type, string label) : this(caller, type, label, null)
		{
		}

        /// <summary>
        /// The label replaces the item text only when it is non-empty, and the image is set only
        /// when non-null. The drop-down, status and text sync run last, so UpdateText pushes the
        /// final label into the command.
        /// </summary>
        public MenuCommand(object caller, MenuCommandType type, string label, System.Drawing.Image img)
		{
			this.ImageTransparentColor = Color.White;
			this.RightToLeft = RightToLeft.Inherit;
			this.caller = caller;
			base.Name = MenuCommandTypeWords.GetString(type);
			this.type = type;
			this.command = MenuCommandFactory.Create(type);
			if ((label != null) && (label.Length > 0))
			{
				base.Text = label;
			}
			if (img != null)
			{
				base.Image = img;
			}
			this.UpdateDropDownList();
			this.UpdateStatus();
			this.UpdateText();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (this.command != null)
			{
				// The caller is reassigned as Owner on every click, right before Run.
				this.command.Owner = this.caller;
				this.command.Run();
			}
		}

		/// <summary>
		/// Sub-items are rebuilt each time the drop-down opens, before the base shows it.
		/// </summary>
		protected override void OnDropDownShow(EventArgs e)
		{
			this.UpdateDropDownList();
			base.OnDropDownShow(e);
		}

        /// <summary>
        /// The command paints only while the item is checked, and it paints before the base item
        /// draws.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (base.CheckState == CheckState.Checked && this.command != null)
            {
                this.command.Paint(e);
            }
            base.OnPaint(e);
        }

		/// <summary>
		/// Children are updated first. This item then takes its enabled and checked state from its
		/// command when that command is an IMenuCommand; otherwise it stays enabled and unchecked.
		/// Visible is set true whatever the command reports.
		/// </summary>
		public virtual void UpdateStatus()
		{
			foreach (ToolStripItem item in base.DropDownItems)
			{
                if (item is MenuCommand)
                {
                    (item as MenuCommand).UpdateStatus();
                }
			}
			bool enabled = true;
			bool checkedd = false;
			if (enabled && this.command != null && this.command is IMenuCommand)
			{
				enabled = ((IMenuCommand)this.command).IsEnabled;
				checkedd = ((IMenuCommand)this.command).IsChecked;
			}
			base.Visible = true;
			base.Enabled = enabled;
			base.Checked = checkedd;
		}

		/// <summary>
		/// Text flows from the menu item into the command, never the other way.
		/// </summary>
		public virtual void UpdateText()
		{
			foreach (ToolStripItem item in base.DropDownItems)
			{
				if (item is MenuCommand)
				{
                    (item as MenuCommand).UpdateText();
                }
			}
			if (this.command != null && this.command is IMenuCommand)
			{
				((IMenuCommand)this.command).Text = base.Text;
			}
		}

		/// <summary>
		/// Only the getter is overridden: it reports the command's IsEnabled and ignores the value
		/// stored by the setter, so an item with no IMenuCommand reads as enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				bool result = true;
				if (this.command != null && this.command is IMenuCommand)
				{
					result &= ((IMenuCommand)this.command).IsEnabled;
				}
                return result;
            }
        }

		/// <summary>
		/// Shortcut keys are always reset from the factory, but the drop-down list is replaced only
		/// when the factory returns at least one item. A null or empty result keeps the current
		/// items.
		/// </summary>
		private void UpdateDropDownList()
		{
			ToolStripItem[] items = MenuSubItemFactory.Create(this.caller, this.type);
			base.ShortcutKeys = MenuShortcutKeysFactory.Create(this.type);
			if (items != null && items.Length != 0)
			{
				base.DropDownItems.Clear();
				base.DropDownItems.AddRange(items);
			}
		}
	}
}
