/*
 * Abstract base for Help menu commands: CanExecute returns true unless overridden,
 * CanExecuteChanged forwards to CommandManager.RequerySuggested, and Help must be assigned before
 * a subclass's Execute calls it.
 */
using System.Windows.Input;
using Quaneno.QFan.Wpf.Service;
using System;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal abstract class HelpCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract void Execute( object parameter );

        public HelpService Help { get; set; }

        public virtual bool CanExecute( object parameter )
        {
            return true;
        }
    }
}
