/*
 * Menu command that reports itself enabled at all times, whatever the project, form or tab state.
 */
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;
using Quaneno.Gui.Forms;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class StopCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {

    }


    public override bool IsEnabled
    {
      get
      {
        return true;
      }
    }
    #endregion
  }
}
