/*
 * Check-state command labelled Split. Checked reads and writes the current settings' Trim.Enabled,
 * and Run then enables or disables the auto-mute component to match that flag.
 */
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class TrimEnabledCommand : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Split";
            }
        }

        public override bool Checked
        {
            get
            {
                return ImproveSoundService.CurrentItem.Trim.Enabled;
            }
            set
            {
                ImproveSoundService.CurrentItem.Trim.Enabled = value;
            }
        }

        public override void Run()
        {
            FormSingleton.Component_AutoMute.Enabled = ImproveSoundService.CurrentItem.Trim.Enabled;
        }
    }
}
