/*
 * Three configuration commands, each copying one value from a form component into the current
 * improve-sound settings: noise reduction amount, noise suppression amount, and volume in dB. Each
 * also switches its stage on. Values are read from the components when Run is called, not when the
 * command is created.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_NoiseReduction : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Reduction";
            }
        }


        public override void Run()
        {
            ImproveSoundService.CurrentItem.Noise.Reduction = FormSingleton.Component_NoiseReduction.Noise_Reduction;
            // Setting a noise value turns the noise stage on even if it was unchecked.
            ImproveSoundService.CurrentItem.Noise.Enabled = true;
        }
    }

    class NoiseSuppressionCommand : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Suppression";
            }
        }


        public override void Run()
        {
            ImproveSoundService.CurrentItem.Noise.Suspression = FormSingleton.Component_NoiseReduction.Noise_Suppression;
            // As with reduction, changing suppression also switches the noise stage on.
            ImproveSoundService.CurrentItem.Noise.Enabled = true;
        }
    }

    class ConfigureCommand_Volume : ConfigureCommand
    {

        public override string Text
        {
            get
            {
                return "dB";
            }
        }

        public override void Run()
        {
            // Any exception here is discarded. If the volume assignment throws, Enabled is left as
            // it was.
            try
            {
                ImproveSoundService.CurrentItem.VolumeControl.Volume = FormSingleton.Component_VolumeControl.Volume;
                ImproveSoundService.CurrentItem.VolumeControl.Enabled = true;
            }
            catch
            {

            }
        }
    }
}
