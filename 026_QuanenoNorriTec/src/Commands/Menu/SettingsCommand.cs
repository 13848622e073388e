/*
 * Opens the project's simulation settings through ProjectServices. The command is enabled whenever
 * a project is loaded and the main form exists.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui.TabManagerWindow;

using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SettingsCommand : AbstractMenuCommand
  {
    #region AbstractMenuCommand 成员

    public override void Run()
    {
      // Run repeats the loaded-project check itself, so a call that bypasses IsEnabled still does
      // nothing when no project is loaded.
      if (!ProjectServices.IsNullProject)
      {
        ProjectServices.SetSimulationSettings();
          
       }
    }

    public override bool IsEnabled
    {
      get
      {
        if (ProjectServices.IsNullProject)
          return false;

        if (FormSingleton.MainForm != null)
          return true;

        return false;
      }
    }
    #endregion
  }
}
