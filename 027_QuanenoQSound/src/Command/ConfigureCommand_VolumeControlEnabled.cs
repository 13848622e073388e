/*
 * Check-state command for volume control. Checked reads and writes the current settings'
 * VolumeControl.Enabled, so the check mark carries the change and Run has nothing to do.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_VolumeControlEnabled : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Volume";
            }
        }

        public override bool Checked
        {
            get
            {
                return ImproveSoundService.CurrentItem.VolumeControl.Enabled;
            }
            set
            {
                ImproveSoundService.CurrentItem.VolumeControl.Enabled = value;
            }
        }

        public override void Run()
        {

        }
    }
}
