/*
 * Lets the user pick one or more files and adds each one to the project. It is disabled while a
 * build is executing and re-checked on "Status.Executing". Files added this way are not reordered
 * the way command-line source files are.
 */
using System.ComponentModel;
using Microsoft.Win32;
using Quaneno.Assembly.UI.Core;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Commands;

internal class OpenCommand : CommandBase
{
    private readonly ProjectViewModel _context;
    private readonly Project _project;

    public OpenCommand(ProjectViewModel context, Project project)
    {
        _context = context;
        _project = project;
        context.PropertyChanged += ContextOnPropertyChanged;
    }

    private void ContextOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        if (propertyChangedEventArgs.PropertyName.Equals("Status.Executing"))
            CanExecuteChange();
    }

    public override bool CanExecute(object parameter)
    {
        return !_context.Status.Executing;
    }

    public override void Execute(object parameter)
    {
        var dialog = CreateOpenFileDialog();

        // ShowDialog returns a nullable bool. Cancel or closing the dialog gives something other
        // than true, so nothing is added.
        if (dialog.ShowDialog() != true)
            return;

        // Every selected file is added, in the order the dialog returns them.
        foreach (var fileName in dialog.FileNames)
            _project.AddFile(fileName);
    }

    /// <summary>
    /// The filter offers two entries: "Assembly", which lists .asm files, and "All File", which
    /// lists everything. The first entry is the one selected when the dialog opens.
    /// </summary>
    private static OpenFileDialog CreateOpenFileDialog()
    {
        return new OpenFileDialog
        {
            Multiselect = true,
            Filter = "Assembly|*.asm;|All File|*.*"
        };
    }
}
