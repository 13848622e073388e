/*
 * Picks the output directory with a Windows Forms folder browser. The browser starts at the
 * current Output.Dir when one is set, and Output.Dir changes only when the user confirms with OK.
 */
using System.Windows.Forms;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Commands;

internal class SelectOutDirCommand : CommandBase
{
    private readonly ProjectViewModel _context;

    public SelectOutDirCommand(ProjectViewModel context)
    {
        _context = context;
    }

    public override void Execute(object parameter)
    {
        var dialog = new FolderBrowserDialog
        {
            Description = Properties.Resources.SelectOutDirCommand_Execute_SelectOutputPath
        };
        if (!string.IsNullOrEmpty(_context.Output.Dir))
            dialog.SelectedPath = _context.Output.Dir;
        if (dialog.ShowDialog() == DialogResult.OK)
            _context.Output.Dir = dialog.SelectedPath;
    }
}
