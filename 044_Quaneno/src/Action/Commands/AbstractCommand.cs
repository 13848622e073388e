/*
 * Base for commands: holds an Owner object that callers set before Run, and leaves Run and Paint
 * to each subclass.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.Action.Commands
{
    public abstract class AbstractCommand : ICommand
    {
        protected AbstractCommand(object owner)
        {
            Owner = owner;
        }

        protected AbstractCommand()
        {
        }

        public object Owner { get; set; }

        public abstract void Run();
        public abstract void Paint(PaintEventArgs e);
    }
}
