/*
 * Adds a mute section through the section manager of the selected tab when that tab is a design
 * tab; on any other tab it does nothing.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using Quaneno.NorriTec.Gui;
    using Quaneno.NorriTec.Gui.TabManagerWindow;
    using System.Runtime.CompilerServices;

    public class AddMuteSectionCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
                (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.AddMuteSection();
            }
        }

        /// <summary>
        /// Only the getter is overridden, so the command always reports enabled whatever the
        /// inherited setter stored.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }
    }
}
