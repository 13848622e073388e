/*
 * Executes by calling ShowCheckUpdate on the Help service with true.
 */
namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class HelpCommand_UpdateQFan : HelpCommand
    {
        public override void Execute(object parameter)
        {
            Help.ShowCheckUpdate( true );
        }
    }
}
