using System;
using System.Windows.Input;

namespace Quaneno.QSpeech.Command
{
    #region ICommands     

    /// <summary>
    /// Base for the app's commands: subclasses supply Execute, and CanExecute defaults to true.
    /// CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-queries
    /// CanExecute whenever it decides input or focus changed.
    /// </summary>
    public abstract class ICommands : ICommand
    {
        public abstract void Execute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }        
    }

    #endregion
}
