/*
 * Toolbar drop-down button bound to a command from MenuCommandFactory, with its list filled by
 * MenuSubItemFactory. The constructor sets status and text before building the list, so on that
 * first call UpdateText finds no children. The list is rebuilt each time it opens, and clicks run
 * the command against the caller.
 */
using System;
using System.Drawing;
using Quaneno.Action.Commands.Menu;
using Quaneno.Action.Gui.QColor;
using QColorWheelControl = Quaneno.Action.Gui.QColor.QColorWheelControl;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
	public class ToolBarToolStripDropDownButtonCommand : ToolStripDropDownButton, IStatusUpdate
	{
		readonly object caller = null;
		readonly ICommand menuCommand;
		private readonly MenuCommandType type;

		public ToolBarToolStripDropDownButtonCommand(object caller, MenuCommandType type, string text, string toolTip, Image img)
		{
			this.RightToLeft = RightToLeft.Inherit;
			this.caller = caller;
			this.type = type;
			this.ToolTipText = toolTip;

			menuCommand = MenuCommandFactory.Create(type);

			if (text?.Length > 0)
				Text = text;
			if (img != null)
			{
				this.Image = img;
			}

			UpdateStatus();
			UpdateText();
			UpdateDropDownList();
		}

		public virtual void UpdateStatus()
		{
			bool flagEnabled = true;

			// A missing command, or one that is not an IMenuCommand, leaves the button enabled;
			// unlike the menu item, no checked state is applied.
			if (flagEnabled && menuCommand != null)
				if (menuCommand is IMenuCommand)
					flagEnabled = ((IMenuCommand)menuCommand).IsEnabled;

			Visible = true;
			Enabled = flagEnabled; //toolStripTextBox是否可用，显示为灰色不可更改//
		}
		public virtual void UpdateText()
		{
			foreach (ToolStripItem item in DropDownItems)
			{
				(item as MenuCommand)?.UpdateText();
			}

			if (menuCommand is IMenuCommand command)
			{
				command.Text = Text;
			}
		}
		#region Private utilities
		private void UpdateDropDownList()
		{
			// A null or empty result keeps the previous list instead of clearing it.
			var items = MenuSubItemFactory.Create(caller, type);
			if (items?.Length>0)
			{
				DropDownItems.Clear();
				DropDownItems.AddRange(items);
			}
		}
		#endregion

		#region event handlers
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			if (menuCommand != null)
			{
				menuCommand.Owner = caller;
				menuCommand.Run();
			}
		}
		protected override void OnDropDownShow(EventArgs e)
		{
			UpdateDropDownList();

			base.OnDropDownShow(e);
		}
		#endregion

		#region IStatusUpdate Members
		/// <summary>
		/// The value is read from the command on every access, so the value UpdateStatus stores is
		/// not what callers see.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				bool flag = true;
				if (menuCommand is IMenuCommand command)
				{
					flag &= command.IsEnabled;
				}

				return flag;
			}
		}
		#endregion
	}
}
