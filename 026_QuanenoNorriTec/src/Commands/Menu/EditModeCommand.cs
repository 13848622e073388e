/*
 * Command that puts the selected design tab's section editor into edit mode. IsEnabled requires an
 * open project and a design tab whose current section is enabled and editable. IsChecked builds on
 * IsEnabled and also requires the tab manager to be visible and the editor to be in edit mode
 * already. The command therefore reads as checked while edit mode is active.
 */
using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class EditModeCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Run acts only when Owner is a DefaultForm. Invoked from any other owner, it changes
            // nothing.
            if (Owner is DefaultForm)
            {
                if ((MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null)
                {
                    (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode = Gui.ActionWindow.ChannelMode.Edit;
                }
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // Edit mode is not one of these terms, so the command stays available while the
                // editor is in another mode.
                if (!ProjectServices.IsNullProject && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanEdited == true)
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
                // IsEnabled is evaluated first, so the longer chain after it runs only when the
                // command is available. Here the mode is read from the editor, not from its
                // section.
                if (IsEnabled && MainForm != null && MainForm.TabManagerControl != null && MainForm.TabManagerControl.Visible && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Edit)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
