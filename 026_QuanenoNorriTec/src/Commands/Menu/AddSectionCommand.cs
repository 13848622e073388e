/*
 * Adds a normal section through the selected design tab's section manager; other kinds of tab are
 * ignored. Built on the toolbar command base.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    using Quaneno.NorriTec.Gui;
    using Quaneno.NorriTec.Gui.TabManagerWindow;
    using System.Runtime.CompilerServices;

    public class AddSectionCommand : AbstractToolBarCommand
    {
        public override void Run()
        {
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
                (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.AddSection();
            }
        }

        /// <summary>
        /// Fixed to true; a value written through the inherited setter is never read back here.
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
