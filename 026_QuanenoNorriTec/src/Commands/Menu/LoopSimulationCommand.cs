/*
 * Menu command that starts a simulation of either the selected section of a DesignTabPage or the
 * simulation sentence of a SentencesTabPage. Every call to ProjectServices.Simulation passes true
 * as its second argument. For a section, a selected range supplies start and end; without one, the
 * editor's cursor line offset is passed instead. IsEnabled mirrors the two tab kinds, requiring
 * Edit mode for sections and a non-null SimulationSentence for sentences.
 */
using Quaneno.Action.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class LoopSimulationCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // 序列
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection != null)
            {
                ISection section = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection;
                // With no range, only the cursor offset goes in; a cursor at 1.5 calls
                // Simulation(section, true, 1.5).
                if (!((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.HasSelectedRange)
                {
                    double offset = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CursorLineOffset;
                    ProjectServices.Simulation(section, true, offset);
                }
                else
                {
                    // Start and End are read from SelectedRange separately and passed in that
                    // order, for example Simulation(section, true, 2.0, 4.0).
                    double start = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.SelectedRange.Start;
                    double end = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.SelectedRange.End;
                    ProjectServices.Simulation(section, true, start, end);
                }
            }
            // 句子
            else if (FormSingleton.MainForm.TabManagerControl.SelectedTab is SentencesTabPage)
            {
                ProjectServices.Simulation(((SentencesTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SimulationSentence, true);
            }
        }

        public override bool IsEnabled
        {
            get
            {
                // A DesignTabPage needs a selected section and Edit mode but no selected range,
                // since Run falls back to the cursor offset when there is none.
                if (!ProjectServices.IsNullProject && FormSingleton.MainForm != null && FormSingleton.MainForm.TabManagerControl != null)
                {
                    if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage &&
                            ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection != null &&
                            ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == ChannelMode.Edit)
                    {
                        return true;
                    }
                    else if (FormSingleton.MainForm.TabManagerControl.SelectedTab is SentencesTabPage &&
                        ((SentencesTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SimulationSentence != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
	}
}
