/*
 * Copies the auto-mute component's selected base time into the current settings' minimum trim
 * length, only while a project file is open.
 */
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class TrimMiniLengthCommand : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Min. Length";
            }
        }

        public override void Run()
        {

            if (ProjectService.CurrentItem != null)
            {
                ImproveSoundService.CurrentItem.Trim.MiniLength = FormSingleton.Component_AutoMute.BaseTimeSelectItem;
            }
        }
    }
}
