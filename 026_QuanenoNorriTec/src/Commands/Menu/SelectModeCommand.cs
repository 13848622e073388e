/*
 * Switches the selected design tab's section editor to ChannelMode.Normal, and IsChecked shows
 * whether that mode is in force. IsEnabled requires a loaded project, a design tab and an enabled
 * current section. IsChecked calls IsEnabled first and then repeats those checks with two more, so
 * the item can be checked only while it is also enabled.
 */
using Quaneno.NorriTec.Gui;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SelectModeCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {
      DefaultForm _mainForm;

      // The Owner test only decides whether to go on; the form used afterward comes from
      // FormSingleton. The direct cast needs the selected tab to be a DesignTabPage, which
      // IsEnabled checks.
      _mainForm = Owner as DefaultForm;

      if (_mainForm != null)
      {

        ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode = Gui.ActionWindow.ChannelMode.Normal;
      }
    }

    /// <summary>
    /// The editor's current mode has no part here, so the item stays enabled in every mode and can
    /// be used to return to Normal.
    /// </summary>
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
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null)
              {
                if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled)
                {
                  return true;
                }
              }
            }
          }
        }
        return false;
      }
    }

    public override bool IsChecked
    {
      get
      {

        if (this.IsEnabled)
        {
          if (FormSingleton.MainForm != null)
          {
            if (FormSingleton.MainForm.TabManagerControl != null)
            {
              // Beyond IsEnabled, the tab manager must be Visible and the editor must already be
              // in Normal. For example, an enabled item shows unchecked while the editor is in
              // another mode.
              if (FormSingleton.MainForm.TabManagerControl.Visible && FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
              {
                if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null)
                {
                  if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled)
                  {
                    if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal)
                      return true;
                  }
                }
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
