/*
 * Command that switches the selected design tab's section editor into edit mode and sets its node
 * type to cubic spline. IsEnabled and IsChecked test the same chain: an open project, a design tab
 * selected, and a current section that is present, enabled, in edit mode and editable. IsChecked
 * adds one more test: the section's node type must already be cubic spline. The command therefore
 * reports checked only while that node type is active.
 */
using System;
using Action=Quaneno.Action.Core;

using Quaneno.NorriTec.Services.Project;
using static Quaneno.NorriTec.Gui.FormSingleton;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui;
using System.Windows.Forms;
namespace Quaneno.NorriTec.Commands.Menu
{
    public class CubicSplineCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // The selected tab is cast with as on each access. Any tab that is not a DesignTabPage
            // gives null, and Run then changes nothing.
            if ((MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null)
            {
                (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.OperatingMode = Gui.ActionWindow.ChannelMode.Edit;
                (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.NodeType = Quaneno.Action.Core.NodeType.CubicSpline;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // The terms are evaluated left to right and stop at the first false one. The
                // section is dereferenced only after the tab cast and the null test have
                // succeeded.
                if (!ProjectServices.IsNullProject && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanEdited == true)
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
                // These are the IsEnabled terms plus the node-type test. So for the same state,
                // IsChecked can be true only when IsEnabled is true.
                if (!ProjectServices.IsNullProject && MainForm.TabManagerControl != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage) != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.Enabled && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.OperatingMode == Gui.ActionWindow.ChannelMode.Edit && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanEdited == true && (MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.NodeType == Quaneno.Action.Core.NodeType.CubicSpline)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
