/*
 * Removes the file currently selected in the view model from its source list. When no file is
 * selected, nothing happens.
 */
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Commands;

internal class RemoveFileListCommand : CommandBase
{
    private readonly ProjectViewModel _context;

    public RemoveFileListCommand(ProjectViewModel context)
    {
        _context = context;
    }

    public override void Execute(object parameter)
    {
        if (_context.SelectedFile != null)
            _context.SourceList.Remove(_context.SelectedFile);
    }
}
