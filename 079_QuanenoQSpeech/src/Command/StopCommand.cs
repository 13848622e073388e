/*
 * Stops the MediaPlayer passed as the parameter; a null parameter does nothing.
 */
using System.Windows.Controls;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Command
{
    internal class StopCommand : ICommands
    {
        public override void Execute(object parameter)
        {
            ((MediaPlayer)parameter)?.Stop();
        }
    }
}
