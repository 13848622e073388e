/*
 * Menu command that is enabled whenever a project is loaded and a design tab is selected in an
 * existing tab manager. It puts no condition on the editor or its sections.
 */
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui.TabManagerWindow;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class SignalLengthCommand : AbstractMenuCommand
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
            // Any design tab is enough here, even one with no current section or an editor in a
            // mode other than Normal.
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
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
