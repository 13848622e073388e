/*
 * Stops a running build by aborting the build thread held in the view model status. It is enabled
 * only while Status.Executing is true and is re-checked when that property changes.
 */
using System.ComponentModel;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Commands;

internal class CancelCommand : CommandBase
{
    private readonly ProjectViewModel _context;

    public CancelCommand(ProjectViewModel context)
    {
        _context = context;
        context.PropertyChanged += ContextOnPropertyChanged;
    }

    private void ContextOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        if (propertyChangedEventArgs.PropertyName.Equals("Status.Executing"))
            CanExecuteChange();
    }

    public override bool CanExecute(object parameter)
    {
        return _context.Status.Executing;
    }

    public override void Execute(object parameter)
    {
        // With no thread there is nothing to stop. Clearing the reference after the abort makes a
        // second call do nothing.
        if (_context.Status.BuildThread == null)
            return;
        _context.Status.BuildThread.Abort();
        _context.Status.BuildThread = null;
    }
}
