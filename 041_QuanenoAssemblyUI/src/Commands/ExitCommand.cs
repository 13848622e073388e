/*
 * Always-enabled command whose Execute does nothing.
 */
namespace Quaneno.Assembly.UI.Commands;

internal class ExitCommand : CommandBase
{
    public override void Execute(object parameter)
    {
    }
}
