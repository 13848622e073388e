/*
 * Abstract base for configuration commands. It implements ICommand with these defaults: unchecked,
 * enabled, visible, empty text, and no shortcut or shortcut text. Run is left to subclasses, which
 * override only the members they need.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
	abstract class ConfigureCommand : ICommand
	{
		public abstract void Run();
		protected ConfigureCommand()
		{
			// Checked is virtual, so a subclass that overrides its setter has that setter run here
			// with false. That happens before the subclass constructor body, so building such a
			// command writes false through it.
			this.Checked = false;
			this.Text = String.Empty;
		}

		public virtual bool CheckOnClick
		{
			get
			{
				return false;
			}
		}

		public virtual bool Checked
		{
			get;set;
		}

		public virtual bool Enable
		{
			get
			{
				return true;
			}
		}

		public virtual System.Drawing.Image Image
		{
			get;set;
		}

		public virtual string Text
		{
			get;set;
		}

		public virtual Keys ShortKeys
		{
			get
			{
				return Keys.None;
			}
		}

		public virtual string ShortcutKeyDisplayString
		{
			get
			{
				return String.Empty;
			}
		}

		public virtual bool Visible
		{
			get
			{
				return true;
			}
		}
	}
}
