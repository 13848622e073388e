/*
 * Toolbar text entry for a start time in milliseconds on the selected design tab. OnKeyPress
 * filters keys and, on Enter, moves focus through ChangeSelectInfoFocus. TextChanged turns the
 * text into a float for ChangeSelectInfoValue. The entry is enabled only for an enabled current
 * section in Normal mode.
 */
using System;
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Utility;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class StartMsTimeCommand : AbstractToolBarCommand
  {

    /// <summary>
    /// Returns true for anything but a numeric character, backspace or Enter, so a typed '.' or '-'
    /// gets true.
    /// </summary>
    public override bool OnKeyPress(KeyPressEventArgs e)
    {

      if (!Char.IsNumber(e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '\r')
      {
        return true;
      }
      if (e.KeyChar == '\r')
        FormSingleton.MainForm.ChangeSelectInfoFocus(MenuCommandType.StartMsTime);

     return false;
    }

    public override void TextChanged(string text)
    {
      float f= 0f;
      // Empty text is accepted and sends 0, because f keeps its starting value. Commas are
      // stripped first, so "1,500" sends 1500.
      if (text== string.Empty || float.TryParse(text.Replace(",", ""), out f))
      {
        FormSingleton.MainForm.ChangeSelectInfoValue(MenuCommandType.StartMsTime, f);
        return;
      }

      // Only text that fails to parse reaches this message, and no value goes to the main form for
      // it.
      MessageBoxEx.Show(FormSingleton.MainForm, "Input value is not a valid integer range!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Before the mode test, a loaded project, a main form, a tab manager, a design tab and a
    /// non-null, enabled current section are all required.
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
                  if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal)
                    return true;
                }
              }

            }
          }
        }
        return false;
      }
    }

  }
}
