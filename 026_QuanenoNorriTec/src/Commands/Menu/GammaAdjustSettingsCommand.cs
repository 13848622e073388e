/*
 * Command that is enabled at all times and keeps the base class's checked state unchanged.
 */
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class GammaAdjustSettingsCommand : AbstractMenuCommand
    {
        public override void Run()
        {
        }

        public override bool IsEnabled
        {
            get
            {
                // Returns true whether or not a project is open.
                return true;
            }
        }

        public override bool IsChecked
        {
            get
            {
                // Reads and writes both forward to AbstractMenuCommand.IsChecked, so the checked
                // state is stored by the base class.
                return base.IsChecked;
            }

            set
            {
                base.IsChecked = value;
            }
        }
    }
}
