/*
 * Command that switches the current section's paste method between Insert and Replace. IsChecked
 * reports true while the method is Insert, and Run flips it: unchecked sets Insert, checked sets
 * Replace. IsEnabled requires an open project, a design tab selected, and an enabled current
 * section in edit mode whose name is not "Default".
 */
using Quaneno.NorriTec.Gui;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class InsertModeCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Run acts only when Owner is a DefaultForm.
            if (Owner is DefaultForm)
            {
              
                // IsChecked is read before the write, so it gives the state before the toggle. For
                // example, with PasteMethod at Replace, IsChecked is false and Run sets Insert. If
                // IsChecked is false for any other reason, such as the section not being in edit
                // mode, Run also sets Insert.
                if (!IsChecked)
                {
                    MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod = Gui.ActionWindow.PasteType.Insert;
                }
                else
                {
                  
                    MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod = Gui.ActionWindow.PasteType.Replace;
                }
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // A section named "Default" is excluded, so its paste method cannot be switched
                // here. The tab type is tested on SelectedTab, while the section is read through
                // SectionsPage.
                if (!ProjectServices.IsNullProject  && MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && MainForm.TabManagerControl.SectionsPage.SectionEditor != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.SectionName != "Default" && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit)
                {
                    return true;
                }

                return false;
            }
        }

        public override bool IsChecked
        {
            get
            {
                // Unlike IsEnabled, this tests neither for an open project nor for the "Default"
                // name. It is true only when PasteMethod is Insert and the section is in edit
                // mode.
                if (MainForm != null && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && MainForm.TabManagerControl.SectionsPage.SectionEditor != null && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.PasteMethod == Gui.ActionWindow.PasteType.Insert && MainForm.TabManagerControl.SectionsPage.SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
