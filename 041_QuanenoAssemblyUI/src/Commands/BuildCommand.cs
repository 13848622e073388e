/*
 * Starts a project build. It is enabled only while the view model's source list has files and no
 * build is running. It is re-checked whenever the view model raises "SourceList" or
 * "Status.Executing".
 */
using System.ComponentModel;
using Quaneno.Assembly.UI.Core;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Commands;

internal class BuildCommand : CommandBase
{
    private readonly ProjectViewModel _context;
    private readonly Project _project;

    public BuildCommand(ProjectViewModel context, Project project)
    {
        _context = context;
        _project = project;
        context.PropertyChanged += ContextOnPropertyChanged;
    }

    private void ContextOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Property names are compared exactly; any other change leaves the enabled state
        // untouched.
        if (e.PropertyName.Equals("SourceList") || e.PropertyName.Equals("Status.Executing"))
            CanExecuteChange();
    }

    public override bool CanExecute(object parameter)
    {
        if (_context.SourceList.Count == 0)
            return false;
        return !_context.Status.Executing;
    }

    public override void Execute(object parameter)
    {
        _project.Build();
    }
}
