/*
 * Copies the normalize target value from the volume component into the current settings. Unlike
 * the normalize command, it leaves VolumeControl.Enabled as it is.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_NormalizeValue : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Normalize Value";
            }
        }

        public override void Run()
        {
            ImproveSoundService.CurrentItem.VolumeControl.NormalizeValue = FormSingleton.Component_VolumeControl.NormalizeValue;
        }
    }
}
