/*
 * Maps a menu entry's own Text to one of six quick-select adjustments and sends it to the section
 * editor of the design tab selected in the main form's tab manager. Run resolves the selected tab,
 * confirms it is a DesignTabPage with an editor, and then dispatches. IsEnabled reads the same
 * main-form singleton to decide when the entry can be used. Both members read live UI state on
 * every call, so nothing is kept between them.
 */
using Quaneno.Gui.Forms;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.NorriTec.Gui.ActionWindow;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui.TabManagerWindow;

namespace Quaneno.NorriTec.Commands.Menu
{
  public class SectionCrossingItemsCommand:AbstractMenuCommand
  {
    #region IMenuCommand 成员

    /// <summary>
    /// Does nothing unless the selected tab is a DesignTabPage whose SectionEditor is non-null. The
    /// tab is read again and cast each time rather than stored.
    /// </summary>
    public override void Run()
    {
      if (FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage)
      {
        if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor != null)
        {
          Quaneno.NorriTec.Gui.SectionEditor.SectionEditorControl _currentGroup;

          _currentGroup = ((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor;



          // Matching is by exact, case-sensitive label text. Renaming a menu entry without
          // changing its case here makes the entry do nothing, and any text outside the six cases
          // falls through with no call.
          switch (this.Text)
          {
            case "Adjust Selection Inward":
              _currentGroup.SectionCrossing(QuickSelectCommandType.QselInward);
              break;
            case "Adjust Selection Outward":
              _currentGroup.SectionCrossing(QuickSelectCommandType.QselOutward);
              break;
            case "Left Side To Left":
              _currentGroup.SectionCrossing(QuickSelectCommandType.QselLeft2Left);
              break;
            case "Left Side To Right":
              _currentGroup.SectionCrossing(QuickSelectCommandType.QselLeft2Right);
              break;
            case "Right Side To Left":
              _currentGroup.SectionCrossing(QuickSelectCommandType.QselRight2Left);
              break;
            case "Right Side To Right":
              _currentGroup.SectionCrossing(QuickSelectCommandType.QselRight2Right);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Each check that fails ends in false. A true result needs a loaded project, a main form, a
    /// tab manager, a selected design tab and the editor in ChannelMode.Normal.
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
              if (((DesignTabPage)FormSingleton.MainForm.TabManagerControl.SelectedTab).SectionEditor.OperatingMode == ChannelMode.Normal)
                return true;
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
