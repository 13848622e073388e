/*
 * Copies the volume component's normalize choice into the current settings and turns volume
 * control on, so choosing normalization also enables the volume stage.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_Normalize : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Normalize to";
            }
        }

        public override void Run()
        {
            ImproveSoundService.CurrentItem.VolumeControl.Normalize = FormSingleton.Component_VolumeControl.Normalize;
            ImproveSoundService.CurrentItem.VolumeControl.Enabled = true;
        }
    }
}
