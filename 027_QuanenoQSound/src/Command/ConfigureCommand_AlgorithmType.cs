/*
 * Copies the algorithm picked in the algorithm-type component into the current improve-sound
 * settings, then refreshes the shared speaker and noise components from those settings.
 */
using Quaneno.Audio.Encode;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Service;
using System;
namespace Quaneno.QSound.Command
{
    class ConfigureCommand_AlgorithmType : ConfigureCommand_absSpeakerType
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
            ImproveSoundService.CurrentItem.Algorithm = FormSingleton.Component_AlgorithmType.Algorithm;
            // Runs after the assignment so the components show the settings just changed.
            SetConfigureComponent();
        }

        
    }
}
