/*
 * Executes by calling ShowHistory on the Help service, which must be set.
 */
namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class HelpCommand_History : HelpCommand
    {
        public override void Execute(object parameter)
        {
            Help.ShowHistory();
        }
    }
}
