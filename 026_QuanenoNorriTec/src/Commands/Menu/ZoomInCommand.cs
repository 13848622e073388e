/*
 * Zooms the selected design tab's section editor in by one step. Run checks only the tab type and
 * a non-null editor. IsEnabled requires a loaded project, an existing tab manager and a current
 * section that is non-null, enabled and reports CanZoomIn.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class ZoomInCommand:AbstractMenuCommand
  {
    #region AbstractMenuCommand 成员

    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        if(((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor!= null)
        {
          ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.ZoomIn();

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
              // The && chain short-circuits, so Enabled and CanZoomIn are read only after
              // CurrentSection is known to be non-null.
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
