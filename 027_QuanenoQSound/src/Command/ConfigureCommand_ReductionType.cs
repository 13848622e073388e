/*
 * Copies the noise-level type chosen in the noise-reduction component into the current settings
 * and switches the noise stage on, so picking a level also enables noise filtering.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_ReductionType : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Noise Level";
            }
        }

        public override void Run()
        {
            ImproveSoundService.CurrentItem.Noise.ReductionType = FormSingleton.Component_NoiseReduction.ReductionType;
            ImproveSoundService.CurrentItem.Noise.Enabled = true;
        }
    }
}
