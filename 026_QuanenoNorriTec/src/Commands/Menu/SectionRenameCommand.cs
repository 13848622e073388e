/*
 * Toolbar command that forwards to the selected design tab's section manager through
 * SetItemProperties. It is enabled under the same conditions as the section-properties command: a
 * main form, a design tab and a selected section.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SectionRenameCommand : AbstractToolBarCommand
  {
    #region IMenuCommand 成员

    /// <summary>
    /// Calls SetItemProperties on the section manager and ignores tabs of any other type.
    /// </summary>
    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SetItemProperties();
      }
    }
    /// <summary>
    /// Makes no loaded-project check. On a design tab, a null SelectedSection is the only case that
    /// disables the command.
    /// </summary>
    public override bool IsEnabled
    {
      get
      {
        if (FormSingleton.MainForm != null)
        {
          if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
          {
            if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection == null)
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
