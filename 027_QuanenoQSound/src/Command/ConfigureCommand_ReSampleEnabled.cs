/*
 * Resample label command whose Run does nothing. It keeps the base unchecked, enabled and visible
 * defaults and changes no settings.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    class ConfigureCommand_ReSampleEnabled : ConfigureCommand
    {
        public override string Text
        {
            get
            {
                return "Resample";
            }
        }

        public override void Run()
        {

        }
    }
}
