/*
 * Base class for the UI commands. CanExecute is true unless a subclass overrides it, and
 * subclasses call CanExecuteChange to raise CanExecuteChanged on the UI dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.Assembly.UI.Commands;

internal abstract class CommandBase : ICommand
{
    public abstract void Execute(object parameter);

    public virtual bool CanExecute(object parameter)
    {
        return true;
    }

    protected void CanExecuteChange()
    {
        if (CanExecuteChanged != null)
        {
            var d = Application.Current.Dispatcher;
            // The event is raised directly when there is no dispatcher or the caller is already on
            // the UI thread. Otherwise Invoke runs it on the UI thread and waits for it to finish.
            if (d == null || d.CheckAccess())
            {
                CanExecuteChanged(this, new EventArgs());
            }
            else
            {
                d.Invoke(CanExecuteChanged, this, new EventArgs());
            }
        }
    }

    public event EventHandler CanExecuteChanged;
}
