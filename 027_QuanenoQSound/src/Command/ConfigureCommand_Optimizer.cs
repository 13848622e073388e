/*
 * Copies the timbre value from the optimizer component into the current settings' Optimize.Volume
 * and switches the optimizer stage on.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_Optimizer : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Timbre";
            }
        }

        public override void Run()
        {
            ImproveSoundService.CurrentItem.Optimize.Volume = FormSingleton.Component_Optimizer.Optimize;
            ImproveSoundService.CurrentItem.Optimize.Enabled = true;
        }
    }
}
