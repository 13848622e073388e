/*
 * Selects everything in the current section of the selected design tab's editor. Run checks the
 * section for null again before calling SellectAll. IsEnabled adds the other conditions: a loaded
 * project, a main form with a selected tab page, an enabled current section and the editor in
 * Normal mode.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SelectAllCommand : AbstractMenuCommand
  {
    #region AbstractMenuCommand 成员

    public override void Run()
    {
      // Acts only when the current section is non-null; otherwise it returns with no effect.
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null)
        {

          ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.SellectAll();
        }
      }
    }

    public override bool IsEnabled
    {
      get
      {
        if (ProjectServices.IsNullProject)
          return false;

        // Reads both SelectedTabPage and TabManagerControl.SelectedTab. The first only has to be
        // non-null; the type test uses the second.
        if (FormSingleton.MainForm != null && FormSingleton.MainForm.SelectedTabPage != null)
        {
          if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
          {
            if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null)
            {
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled)
              {
                // This test reads the editor's Mode, not the OperatingMode that sibling commands
                // compare.
                if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.Mode == Gui.ActionWindow.ChannelMode.Normal)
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
