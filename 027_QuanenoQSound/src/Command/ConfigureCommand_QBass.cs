/*
 * Copies the Q-Bass flag from the noise-reduction component into the current settings'
 * QBass.Enabled. Unlike the noise commands, it does not switch the noise stage on.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_QBass : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Q-Bass";
            }
        }

        public override void Run()
        {
            ImproveSoundService.CurrentItem.QBass.Enabled = FormSingleton.Component_NoiseReduction.QBass;
        }
    }
}
