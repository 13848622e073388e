/*
 * Toolbar text-box command for an end time value, keyed to MenuCommandType.EndMsTime. OnKeyPress
 * filters keystrokes, and Enter hands focus on through MainForm.ChangeSelectInfoFocus. TextChanged
 * parses the text as a float and passes it to MainForm.ChangeSelectInfoValue. The command is
 * enabled only while the selected design tab's editor is in edit mode with an enabled current
 * section.
 */
using System;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.Gui.Forms;
using System.Windows.Forms;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class EndMsTimeCommand : AbstractToolBarCommand
    {
        /// <summary>
        /// Returns true for any key other than a digit, backspace or Enter, and false for those
        /// three. Char.IsNumber accepts any Unicode numeric character, not only 0–9.
        /// </summary>
        public override bool OnKeyPress(KeyPressEventArgs e)
        {
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '\r')
            {
                return true;
            }

            // Enter is returned as false, like digits, and also passes focus for the EndMsTime
            // field to MainForm.
            if (e.KeyChar == '\r')
            {
                MainForm.ChangeSelectInfoFocus( MenuCommandType.EndMsTime);
            }

            return false;
        }

        public override void Run()
        {

        }

        public override void TextChanged(string text)
        {
            // value starts at 0, and the || short-circuit skips TryParse for an empty box. For
            // example, "" sends 0 and "12.5" sends 12.5. "abc" shows the error box and sends
            // nothing.
            float value=0;

            if (text == string.Empty || float.TryParse(text, out value))
            {
                MainForm.ChangeSelectInfoValue(MenuCommandType.EndMsTime, value);
            }
            else
            {
                MessageBoxEx.Show(MainForm, "Input value is not a valid integer range!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override bool IsEnabled
        {
            get
            {
                if (!ProjectServices.IsNullProject && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Edit)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
