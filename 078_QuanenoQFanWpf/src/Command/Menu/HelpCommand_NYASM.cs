/*
 * Executes by asking the Help service to update the NYASM tool, passing true.
 */
using Quaneno.Tools;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class HelpCommand_NYASM : HelpCommand
    {
        public override void Execute(object parameter)
        {
            Help.Update( ToolId.NYASM, true );
        }
    }
}
