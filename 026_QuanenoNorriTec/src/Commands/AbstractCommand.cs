/*
 * Abstract base for commands: subclasses supply Paint and Run, and Owner holds the object the
 * command acts for, set by a constructor or later.
 */
namespace Quaneno.NorriTec.Commands
{
    using System.Windows.Forms;

    public abstract class AbstractCommand : ICommand
    {
        protected AbstractCommand()
        {
        }

        protected AbstractCommand(object owner)
        {
            this.Owner = owner;
        }

        public abstract void Paint(PaintEventArgs e);
        public abstract void Run();

        public object Owner { get; set; }
    }
}
