/*
 * Stores the rate from the resample component through ImproveSoundService.CurrentItem_SampleRate.
 * It then refreshes the speaker-type and noise components from the current settings.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_SampleRate : ConfigureCommand_absSpeakerType
    {
        public override string Text
        {
            get
            {
                return "Sample Rate";
            }
        }

        public override void Run()
        {
            ImproveSoundService.CurrentItem_SampleRate = FormSingleton.Component_ReSample.ReSample;
            SetConfigureComponent();
        }

        
    }
}
