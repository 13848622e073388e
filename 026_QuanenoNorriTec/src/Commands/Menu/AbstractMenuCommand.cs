/*
 * Base for menu commands with no-op Paint and Run and default menu state: enabled, visible,
 * unchecked and empty text. MenuCommand reads IsEnabled and IsChecked from it and writes Text into
 * it.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public abstract class AbstractMenuCommand : AbstractCommand, IMenuCommand, ICommand
    {
        protected AbstractMenuCommand(object owner) : base(owner)
        {
        }

        protected AbstractMenuCommand() {
		}

		public override void Paint(PaintEventArgs e)
		{
		}
		public override void Run()
		{
		}

		public virtual bool IsChecked { get; set; }

        public virtual bool IsEnabled { get; set; } = true;

        public virtual bool IsVisible { get; set; } = true;

        public virtual string Text { get; set; } = string.Empty;
    }
}
