/*
 * Base for commands that change speaker-related settings and must then push those settings back to
 * the UI.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    abstract class ConfigureCommand_absSpeakerType : ConfigureCommand
    {
        /// <summary>
        /// Copies the speaker type and the noise type, reduction and suppression from the services
        /// into the EQ and noise components. It always enables the noise component.
        /// </summary>
        protected void SetConfigureComponent()
        {
            FormSingleton.Component_EQType.SpeakerType = ImproveSoundService.SpeakerType;
            FormSingleton.Component_NoiseReduction.ReductionType = ImproveSoundService.CurrentItem.Noise.ReductionType;
            FormSingleton.Component_NoiseReduction.Noise_Reduction = ImproveSoundService.CurrentItem.Noise.Reduction;
            FormSingleton.Component_NoiseReduction.Noise_Suppression = ImproveSoundService.CurrentItem.Noise.Suspression;
            FormSingleton.Component_NoiseReduction.Enabled = true;
        }
    }
}
