/*
 * Toolbar text box bound to a command from MenuCommandFactory. Clicks run the command, and key
 * presses and loss of focus are handed to it only when it is an AbstractToolBarCommand. Enablement
 * is read from the command when it implements IMenuCommand.
 */
using System;
using System.Drawing;
using Quaneno.Action.Commands.Menu;
using Quaneno.Action.Gui.QColor;
using QColorWheelControl = Quaneno.Action.Gui.QColor.QColorWheelControl;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
	public class ToolBarTextBoxCommand : ToolStripTextBox, IStatusUpdate
	{
		readonly object caller = null;
		readonly ICommand menuCommand;

		public ToolBarTextBoxCommand(object caller, MenuCommandType type, string text, string toolTip) : this(caller, type, text, toolTip, null) { }
		public ToolBarTextBoxCommand(object caller, MenuCommandType type, string text, string toolTip, Image img)
		{
			this.RightToLeft = RightToLeft.Inherit;
			this.caller = caller;
			this.Padding = new System.Windows.Forms.Padding(3, 2, 1, 1);

			this.ToolTipText = toolTip;

			// The command may be null; every later use checks for that or uses an as-cast.
			menuCommand = MenuCommandFactory.Create(type);

			if (text?.Length > 0)
				Text = text;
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

			if (menuCommand != null)
			{
				menuCommand.Owner = caller;
				menuCommand.Run();
			}
		}
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (menuCommand != null)
			{
				menuCommand.Owner = caller;
				// The command's return value becomes e.Handled, so returning true keeps the typed
				// character out of the text box.
				if (menuCommand is AbstractToolBarCommand)
					e.Handled=((AbstractToolBarCommand)menuCommand).OnKeyPress(e);
			}
		}
		/// <summary>
		/// The edited text is committed when focus leaves rather than on each keystroke, so the
		/// command sees the whole text once.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			AbstractToolBarCommand command = menuCommand as AbstractToolBarCommand;
			if (command == null)
				return;
			command.TextChanged(this.Text);
		}
		public virtual void UpdateStatus()
		{
			bool flagEnabled = true;

			IMenuCommand command = menuCommand as IMenuCommand;
			if (command != null)
			{
				flagEnabled = command.IsEnabled;
			}

			Visible = true;
			Enabled = flagEnabled; //toolStripTextBox是否可用，显示为灰色不可更改//
		}
		/// <summary>
		/// Does nothing; unlike the menu item, the text box does not push its Text into the
		/// command.
		/// </summary>
		public virtual void UpdateText()
		{
		}


		#region IStatusUpdate Members
		public override bool Enabled
		{
			get
			{
				bool enabled = true;
				IMenuCommand command = menuCommand as IMenuCommand;
				if (command != null)
				{
					enabled &= command.IsEnabled;
				}

				return enabled;
			}
		}
		#endregion
	}
}
