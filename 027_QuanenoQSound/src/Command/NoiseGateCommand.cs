/*
 * Copies the auto-mute component's volume value into the current settings' trim volume, but only
 * while a project file is open. With no file open, nothing changes.
 */
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class NoiseGateCommand : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Noise Gate";
            }
        }

        public override void Run()
        {
            if (ProjectService.CurrentItem != null)
            {
                ImproveSoundService.CurrentItem.Trim.Volume = FormSingleton.Component_AutoMute.VolumeValue;
            }
        }
    }
}
