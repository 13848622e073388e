/*
 * Base for the commands here: Execute is abstract, CanExecute allows by default, and
 * CanExecuteChanged hooks CommandManager.RequerySuggested so that WPF re-queries CanExecute on its
 * own.
 */
using System.Windows.Input;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// Command基底クラス
    /// </summary>
    internal abstract class ICommands : ICommand
    {
        public abstract void Execute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
