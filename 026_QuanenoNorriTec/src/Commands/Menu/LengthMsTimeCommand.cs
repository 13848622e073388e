/*
 * Toolbar command behind a numeric entry for a length in milliseconds, and its Run does nothing.
 * OnKeyPress filters keystrokes and, on Enter, calls the main form's ChangeSelectInfoFocus.
 * TextChanged parses the typed text and passes the number to ChangeSelectInfoValue under
 * MenuCommandType.LengthMsTime. IsEnabled requires an open project, a DesignTabPage whose editor
 * has an enabled current section, and Edit mode.
 */
using System;
using System.Windows.Forms;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class LengthMsTimeCommand : AbstractToolBarCommand
    {
        public override bool IsEnabled
        {
            get
            {
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null &&
                    FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == ChannelMode.Edit)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool OnKeyPress(KeyPressEventArgs e)
        {
            // Only digits, backspace (8) and Enter (13) reach the false result; any other
            // character returns true at once.
            if (!char.IsNumber(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != 13)
            {
                return true;
            }

            if (e.KeyChar == 13)
            {
                FormSingleton.MainForm.ChangeSelectInfoFocus(MenuCommandType.LengthMsTime);
            }

            return false;
        }

        public override void Run()
        {
        }

		public override void TextChanged(string text)
		{
            float value = 0;
            // Empty text skips TryParse through short-circuiting and sends the initial 0. Commas
            // are stripped first, so "1,250" is parsed as 1250.
            if (text == string.Empty || float.TryParse(text.Replace(",", ""), out value))
            {
                 FormSingleton.MainForm.ChangeSelectInfoValue(MenuCommandType.LengthMsTime, value);
            }
            else
            {
                // On a parse failure nothing is passed to the main form; only the error box is
                // shown.
                MessageBoxEx.Show(FormSingleton.MainForm, "Input value is not a valid integer range!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
    }
}
