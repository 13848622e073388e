/*
 * Toolbar combo-box command that changes the project's IC series. When the combo's selection
 * differs from the project's IcName, the user is warned that sections and sentences will be lost.
 * Yes parses the combo text into an IcSeries, applies it through ProjectServices.ChangeIcSeries
 * and marks MainForm dirty. No puts the combo back to the current series. IsEnabled and IsVisible
 * both follow whether a project is open.
 */
using System;
using Quaneno.NorriTec.Services.Project;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using System.Windows.Forms;
using Quaneno.NorriTec.Gui;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class IcBodyCommand : AbstractToolBarCommand
    {
        public override void Run()
        {
            if (!ProjectServices.IsNullProject && Owner is NoWheelToolstripComboBox)
            {
                // The selection is compared with IcName by the enum's string form, so re-selecting
                // the current series asks nothing.
                if ((Owner as NoWheelToolstripComboBox).SelectedItem.ToString() != ProjectServices.CurrentProject.IcName.ToString())
                {
                    if (MessageBoxEx.Show(MainForm, "Sections and sentences will be lost. Continue?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        // Enum.Parse throws ArgumentException when the text is not an IcSeries
                        // name, and it is case-sensitive.
                        IcSeries ic = (IcSeries)Enum.Parse(typeof(IcSeries), (Owner as NoWheelToolstripComboBox).Text);

                        // The series is checked again after parsing. A text naming the current
                        // series changes nothing and leaves the dirty flag alone.
                        if (ic!=ProjectServices.CurrentProject.IcName)
                        {
                           ProjectServices.ChangeIcSeries(ic);
                           MainForm.IsDirty = true;                         
                        }
                    }
                    else
                    {
                        (Owner as NoWheelToolstripComboBox).SelectedItem = ProjectServices.CurrentProject.IcName.ToString();
                    }
                }
            }
        }

        public override bool IsEnabled
        {
            get
            {
                if (!ProjectServices.IsNullProject)
                {
                    return true;
                }

                return false;
            }
        }

        public override bool IsVisible
        {
            get
            {
                if (!ProjectServices.IsNullProject)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
