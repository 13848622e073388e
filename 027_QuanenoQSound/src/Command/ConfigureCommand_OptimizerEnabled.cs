/*
 * Check-state command for the optimizer. Checked maps straight onto the current settings'
 * Optimize.Enabled, so toggling the check mark changes that flag and Run does nothing.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_OptimizerEnabled : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Optimizer";
            }
        }

        public override bool Checked
        {
            get
            {
                return ImproveSoundService.CurrentItem.Optimize.Enabled;
            }
            set
            {
                ImproveSoundService.CurrentItem.Optimize.Enabled = value;
            }
        }
        public override void Run()
        {

        }
    }
}
