using Quaneno.Tools;
using Quaneno.Tools.DALSAFEN;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    /// <summary>
    /// Runs the help service's update for the DALSAFEN_NX1 tool.
    /// </summary>
    internal class HelpCommand_DALSAFEN_NX1 : HelpCommand
    {
        public override void Execute(object parameter)
        {
            Help.Update( ToolId.DALSAFEN_NX1, true );
        }
    }
}
