/*
 * Menu command that is enabled only while a project is loaded and the selected design tab's
 * section editor is in ChannelMode.Normal.
 */
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui.TabManagerWindow;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class StartTimeCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {

    }


    public override bool IsEnabled
    {
      get
      {
        if (Quaneno.NorriTec.Services.Project.ProjectServices.IsNullProject)
          return false;

        if (FormSingleton.MainForm != null)
        {
          if (FormSingleton.MainForm.TabManagerControl != null)
          {
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
              // Unlike the millisecond start-time entry, no current section is required. A design
              // tab in Normal mode with no section still enables the item.
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal)
                return true;
            }
          }
        }
        return false;
      }
    }
    #endregion
  }
}
