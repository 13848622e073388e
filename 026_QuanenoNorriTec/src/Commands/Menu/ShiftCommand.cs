/*
 * Asks the selected design tab's section editor to draw a shift. The command is available only
 * while the editor is in ChannelMode.Normal and has a selected range. Run confirms only the tab
 * type and a non-null editor, and the mode and range conditions are checked only in IsEnabled.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class ShiftCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
        {

          ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.DrawShift();


        }
      }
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
              // Both conditions must hold. A selected range in another mode, or Normal mode with
              // no range, disables the command.
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal &&
                   ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.HasSelectedRange)
              {
                return true;
              }
            }
          }

        }
        return false;
      }
    }
    #endregion
  }
}
