/*
 * Toolbar command that opens the section-properties step of the selected design tab's section
 * manager. It is enabled only while that manager has a selected section.
 */
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.Action.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.Dialog;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SectionPropertiesCommand : AbstractToolBarCommand
  {
    #region IMenuCommand 成员

    /// <summary>
    /// Run does no section check of its own. It acts on any design tab and leaves the section
    /// requirement to IsEnabled.
    /// </summary>
    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SetSectionProperties();

      }
    }

    /// <summary>
    /// Unlike most sibling commands, this makes no loaded-project check. The gate is a non-null
    /// main form, a selected design tab and a selected section.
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
