/*
 * Menu command whose enablement follows the selected design tab's editor mode. It can be used only
 * with a loaded project, an existing tab manager and the editor in ChannelMode.Normal.
 */
using Quaneno.NorriTec.Services.Project;

using Quaneno.Gui.Forms;
using Quaneno.Action;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SelectInformationCommand : AbstractMenuCommand
  {
    #region AbstractMenuCommand 成员

    public override void Run()
    {
    }

    public override bool IsEnabled
    {
      get
      {
        if (ProjectServices.IsNullProject)
          return false;

        // A null main form falls through to the final false, and a null tab manager returns false
        // directly, so both cases give the same result.
        if (FormSingleton.MainForm != null)
        {
          if (FormSingleton.MainForm.TabManagerControl != null)
          {
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
              if(((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal)
                return true;
            }
          }
          else
            return false;

        }
        return false;
      }
    }
    #endregion
  }
}
