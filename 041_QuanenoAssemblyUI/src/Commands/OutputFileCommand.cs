/*
 * Command whose Execute does nothing; CanExecute always returns true.
 */
namespace Quaneno.Assembly.UI.Commands;

internal class OutputFileCommand : CommandBase
{
    public override void Execute(object parameter)
    {
    }

    public override bool CanExecute(object parameter)
    {
        return true;
    }
}
