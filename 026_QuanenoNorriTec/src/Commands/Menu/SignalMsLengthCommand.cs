/*
 * Toolbar text entry for a signal length in milliseconds on the selected design tab. OnKeyPress
 * screens single keystrokes and passes Enter on to the main form's focus change. TextChanged
 * parses the full text, reports bad or too-small values and then hands the text to the main form.
 */
using System;
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Utility;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class SignalMsLengthCommand : AbstractToolBarCommand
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
              return true;
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Returns true for any key other than a numeric character, backspace or Enter, and false for
    /// those three. Enter also calls ChangeSelectInfoFocus for this entry.
    /// </summary>
    public override bool OnKeyPress(KeyPressEventArgs e)
    {
      if (!Char.IsNumber(e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '\r')
      {
        return true;
      }
      if (e.KeyChar == '\r')
        FormSingleton.MainForm.ChangeSelectInfoFocus(MenuCommandType.SignalMsLength);

      return false;
    }

    public override void TextChanged(string text)
    {
      int _checkValue;

      // Commas are removed before parsing, so "1,024" parses as 1024. Text that is not an int,
      // such as "" or "12.5", gets the first message.
      if (!Int32.TryParse(text.Replace(",", ""), out _checkValue))
      {
        MessageBoxEx.Show(FormSingleton.MainForm, "Input value is not a valid integer range!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else
      {
        // check range;
        if (_checkValue < 8)
        {
          // Values below 8, such as 4 or -2, get the second message.
          MessageBoxEx.Show(FormSingleton.MainForm, "Input value is invalid!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

      }

      // This line is reached after either message as well as after valid input, so
      // ChangeSignalLength gets the raw text, commas included, in every case.
      FormSingleton.MainForm.ChangeSignalLength(text);
    }
    #endregion
  }
}
