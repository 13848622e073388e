/*
 * Executes by calling ShowAbout on the Help service, which must be set.
 */
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class HelpCommand_About : HelpCommand
    {

        public override void Execute(object parameter)
        {
            Help.ShowAbout();
        }
    }
}
