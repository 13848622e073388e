/*
 * Undoes the last change in the current section of the selected design tab and then marks the main
 * form dirty. Run and IsEnabled test the same three conditions on the current section: non-null,
 * focused and able to undo. The dirty flag is set only on the path where Undo ran.
 */
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Gui.TabManagerWindow;

  namespace Quaneno.NorriTec.Commands.Menu
{
  public class UndoCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {

      // Reads MainForm.SelectedTabPage rather than the TabManagerControl.SelectedTab used by most
      // sibling commands.
      if (FormSingleton.MainForm.SelectedTabPage is DesignTabPage)
      {
        DesignTabPage _designTab = FormSingleton.MainForm.SelectedTabPage as DesignTabPage;

        // Like IsEnabled, this checks CurrentSection for null before using it.
        if (_designTab.SectionEditor.CurrentSection != null && _designTab.SectionEditor.CurrentSection.Focused && _designTab.SectionEditor.CurrentSection.CanUndo)
        {
            _designTab.SectionEditor.CurrentSection.Undo();
        }
        else
          return;
      }
      else
        return;
      // The early returns above mean this line runs only after Undo was called. The flag is
      // written only while it is still false.
      if (!FormSingleton.MainForm.IsDirty)
        FormSingleton.MainForm.IsDirty = true;
     }
    
    public override bool IsEnabled
    {
      get
      {
        // A loaded project and a non-null selected tab page are required before the section is
        // inspected.
        if (ProjectServices.IsNullProject)
          return false;
        if (FormSingleton.MainForm.SelectedTabPage != null)
        {
          if (FormSingleton.MainForm.SelectedTabPage is DesignTabPage)
          {
            DesignTabPage _designTab = FormSingleton.MainForm.SelectedTabPage as DesignTabPage;

            if (_designTab.SectionEditor.CurrentSection != null)
            {
              if (_designTab.SectionEditor.CurrentSection.Focused)
              {
                if (_designTab.SectionEditor.CurrentSection.CanUndo)
                  return true;
              }
            }
          }
        }
        return false;
      }
    }
    #endregion
  }
}
