/*
 * Takes the speaker type chosen in the EQ-type component and stores it as the service's speaker
 * type. It then refreshes the shared components so the noise values shown match the current
 * settings.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using System;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_SpeakerType : ConfigureCommand_absSpeakerType
    {
        public override string Text
        {
            get
            {
                return "Type";
            }
        }

        public override void Run()
        {
            ImproveSoundService.SpeakerType = FormSingleton.Component_EQType.SpeakerType;
            SetConfigureComponent();
        }

        
    }
}
