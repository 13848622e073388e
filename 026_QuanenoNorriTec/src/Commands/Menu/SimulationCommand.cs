/*
 * Starts a simulation through ProjectServices from whichever tab is selected. On a design tab it
 * simulates the section manager's selected section, either from the editor's cursor offset or over
 * its selected range. On a sentences tab it simulates that tab's SimulationSentence. IsEnabled
 * mirrors the two paths and adds a Normal-mode requirement for the design case, which Run does not
 * check again.
 */
using Quaneno.NorriTec.Services.Project;

using Quaneno.Gui.Forms;

using Quaneno.NorriTec.Gui;

using Quaneno.Action;
using Quaneno.Action.Core;

using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.Action.Gui;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class SimulationCommand : AbstractToolBarCommand
  {
    #region AbstractMenuCommand 成员

    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection != null)
        {

          ISection _currentSection = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection;

          // Without a range, only a start is passed, which is the cursor line offset. With a
          // range, its Start and End bound the run; for example, a range of 2.5 to 7.0 calls
          // Simulation(section, false, 2.5, 7.0).
          if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.HasSelectedRange == false)
          {
            double _start = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.CursorLineOffset;
            ProjectServices.Simulation(_currentSection, false, _start);

          }
          else
          {
            double _start = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.SelectedRange.Start;
            double _end = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.SelectedRange.End;
            ProjectServices.Simulation(_currentSection, false, _start, _end);
          }
        }
        // This return runs whether or not a section was selected, so a design tab never reaches
        // the sentences branch.
        return;

      }
      // Tab types that match neither branch leave Run without a simulation.
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is SentencesTabPage)
      {
        SentencesTabPage _sentencesBaseFrame = FormSingleton.MainForm.TabManagerControl.SelectedTab as SentencesTabPage;
        ProjectServices.Simulation(_sentencesBaseFrame.SimulationSentence, false);
        return;
      }
    }

    /// <summary>
    /// A design tab needs a selected section and Normal mode, and a sentences tab needs a non-null
    /// SimulationSentence. Any other tab, a null tab manager or a null main form gives false.
    /// </summary>
    public override bool IsEnabled
    {
      get
      {
        if (ProjectServices.IsNullProject)
          return false;

        if (FormSingleton.MainForm != null)
        {
          if (FormSingleton.MainForm.TabManagerControl != null)
          {
            if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
            {
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionManager.SelectedSection != null)
              {
                if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == Gui.ActionWindow.ChannelMode.Normal)
                {
                  return true;
                }
              }
            }
            else if (FormSingleton.MainForm.TabManagerControl.SelectedTab is SentencesTabPage)
            {
              if (((SentencesTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SimulationSentence != null)
              {
                return true;
              }
              return false;
            }
          }
          else
            return false;
        }
        else
          return false;
        return false;
      }
    }
    #endregion
  }
}
