/*
 * Sorts the sections of the selected design tab's section manager. The command is enabled only
 * while that manager reports CanRemove.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SortCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        (FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.SortSection();
      }
    }
    public override bool IsEnabled
    {
      get
      {
        if (FormSingleton.MainForm != null)
        {
          // There is no loaded-project check, only a non-null main form and a design tab.
          // Enablement then depends on CanRemove rather than on a sort-specific property.
          if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
          {
            if (!(FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionManager.CanRemove)
              return false;

            return true;
          }
          else
            return false;
        }
        else
          return false;
      }
    }
    #endregion
  }
}
