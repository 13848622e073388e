/*
 * Abstract base for the application's WPF commands. Handlers added to CanExecuteChanged are
 * attached to CommandManager.RequerySuggested, so WPF's own requery triggers re-evaluate
 * CanExecute. CanExecute stays true unless a subclass overrides it.
 */
using System;
using System.Windows.Input;

namespace Quaneno.QTone.Command
{
    public abstract class ICommands : ICommand
    {
        #region event

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        #endregion event

        #region ctor/dtor

        protected ICommands()
        {
        }

        #endregion ctor/dtor

        #region method

        public abstract void Execute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        #endregion method
    }
}
