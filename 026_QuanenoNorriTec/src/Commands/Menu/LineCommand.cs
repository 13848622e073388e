/*
 * Menu command that puts the selected design tab's section editor into Edit mode with the General
 * node type. IsEnabled reads its state from the editor's current section, which must exist, be
 * enabled, be in Edit mode and allow editing. IsChecked adds the condition that the section's
 * NodeType is General, so a checked command is also enabled.
 */
using Quaneno.Action.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class LineCommand : AbstractMenuCommand
	{
        public override void Run()
        {
            // Run acts only when this command's Owner is a DefaultForm and a DesignTabPage is
            // selected; from any other owner it does nothing.
            if (this.Owner is DefaultForm && FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
                ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode = ChannelMode.Edit;
                ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.NodeType = NodeType.General;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // These checks read OperatingMode from CurrentSection, whereas Run writes
                // OperatingMode and NodeType on the SectionEditor itself.
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.CanEdited)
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
                // Same conditions as IsEnabled, in the same left-to-right short-circuit order,
                // followed by the NodeType test.
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm.TabManagerControl != null &&
                    FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection != null &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.Enabled &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.OperatingMode == ChannelMode.Edit &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.CanEdited &&
                    ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CurrentSection.NodeType == NodeType.General)
                {
                    return true;
                }
                return false;
            }
        }
	}
}
