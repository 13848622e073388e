/*
 * Check-state command for the noise filter. Checked reads and writes the current settings'
 * Noise.Enabled flag directly, so toggling the check mark makes the change and Run has nothing to
 * do.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_NoiseFilterEnabled : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Noise Filter";
            }
        }
        public override bool Checked
        {
            get
            {
                return ImproveSoundService.CurrentItem.Noise.Enabled;
            }
            set
            {
                ImproveSoundService.CurrentItem.Noise.Enabled = value;
            }
        }

        public override void Run()
        {

        }
    }
}
