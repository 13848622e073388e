/*
 * Calls ZoomInFull on the selected design tab's section editor. Run checks only the tab type and a
 * non-null editor. IsEnabled needs a loaded project, a tab manager and an enabled current section
 * that reports CanZoomIn.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class ZoomInFullCommand:AbstractMenuCommand
  {
    #region AbstractMenuCommand 成员

    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
        {
          ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.ZoomInFull();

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
              // Availability depends on CanZoomIn, the same property the step zoom-in uses.
              // Short-circuiting checks for a non-null section first, so the later reads never
              // touch a null section.
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null && ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled && ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.CanZoomIn)
                return true;
            }
          }
          else
            return false;
        }
        else
          return false;
        return false;
      }
    }
    #endregion
  }
}
