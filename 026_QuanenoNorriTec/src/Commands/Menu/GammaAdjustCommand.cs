/*
 * Command whose availability depends only on the selected tab being a design tab with a current
 * section in its editor. Unlike most commands here, it tests neither for an open project nor for
 * edit mode.
 */
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class GammaAdjustCommand : AbstractMenuCommand
    {
        public override void Run()
        {
         
            if (MainForm.TabManagerControl.SelectedTab as DesignTabPage != null)
            {
             
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // The nested ifs return false at the first missing piece: no MainForm, a tab that
                // is not a design tab, or no current section.
                if (MainForm != null)
                {
                    if (MainForm.TabManagerControl.SelectedTab as DesignTabPage != null)
                    {
                        if ((MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null)
                        return true;
                        return false;
                    }

                    return false;
                }

                return false;
            }
        }
    }
}
