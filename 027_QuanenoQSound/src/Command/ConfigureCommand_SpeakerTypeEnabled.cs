/*
 * Master check-state command for the speaker stage and the stages tied to it. Toggling Checked
 * writes one value to the speaker, noise, optimizer and volume-control Enabled flags. Run then
 * mirrors those four flags onto the matching components.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using System;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_SpeakerTypeEnabled : ConfigureCommand_absSpeakerType
    {
        public override string Text
        {
            get
            {
                return "Speaker Type";
            }
        }

        public override bool Checked
        {
            get
            {
                // Only the speaker flag is read, so the check mark can differ from the other three
                // flags once they are changed on their own.
                return ImproveSoundService.CurrentItem.Speaker.Enabled;
            }
            set
            {
                ImproveSoundService.CurrentItem.Speaker.Enabled = value;
                ImproveSoundService.CurrentItem.Noise.Enabled = value;
                ImproveSoundService.CurrentItem.Optimize.Enabled = value;
                ImproveSoundService.CurrentItem.VolumeControl.Enabled = value;
            }
        }

        public override void Run()
        {
            // Run reads each flag back rather than using Checked, so every component follows its
            // own stage.
            FormSingleton.Component_EQType.Enabled = ImproveSoundService.CurrentItem.Speaker.Enabled;
            FormSingleton.Component_NoiseReduction.Enabled = ImproveSoundService.CurrentItem.Noise.Enabled;
            FormSingleton.Component_Optimizer.Enabled = ImproveSoundService.CurrentItem.Optimize.Enabled;
            FormSingleton.Component_VolumeControl.Enabled = ImproveSoundService.CurrentItem.VolumeControl.Enabled;
        }
    }
}
