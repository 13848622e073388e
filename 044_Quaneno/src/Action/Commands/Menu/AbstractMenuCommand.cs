/*
 * Base for menu commands that supplies default state (enabled, unchecked, visible, empty text) and
 * a Run and Paint that do nothing. Subclasses override only what they need.
 */
#region Using directives

using System;

#endregion

namespace Quaneno.Action.Commands.Menu
{
	public abstract class AbstractMenuCommand : AbstractCommand, IMenuCommand
	{
		#region IMenuCommand Members

		public virtual bool IsEnabled { get; set; } = true;
		public virtual bool IsChecked { get; set; } = false;
		public virtual bool IsVisible { get; set; } = true;
		public virtual string Text { get; set; } = string.Empty;

		#endregion

		#region Constructor & Destructor
		protected AbstractMenuCommand(object owner) : base(owner)
		{
		}
		protected AbstractMenuCommand()
		{
		}
		#endregion

		#region ICommand Members

		public override void Run()
		{
		}
		public override void Paint(System.Windows.Forms.PaintEventArgs e)
		{

		}
		#endregion

	}

}
