/*
 * Enabled only while Output.ElfFile is true and re-checked when that property changes; Execute
 * itself does nothing.
 */
using System.ComponentModel;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Commands;

internal class DebugInfoOptionCommand : CommandBase
{
    private readonly ProjectViewModel _context;

    public DebugInfoOptionCommand(ProjectViewModel context)
    {
        _context = context;
        // This handler reacts only to "Output.ElfFile" changes.
        context.PropertyChanged += delegate(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Output.ElfFile")
                CanExecuteChange();
        };
    }

    public override bool CanExecute(object parameter)
    {
        if (_context.Output.ElfFile)
            return true;
        return false;
    }

    public override void Execute(object parameter)
    {
    }
}
