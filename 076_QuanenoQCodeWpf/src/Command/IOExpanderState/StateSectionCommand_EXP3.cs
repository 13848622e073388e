/*
 * A command that is enabled only while expander 3 is enabled in the project. When run, it jumps
 * the editor to the start of the section named by its string parameter.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState
{
    class StateSectionCommand_EXP3 : SectionCommandBase
    {
        public override bool CanExecute(object parameter)
        {
            bool enabled = false;
            // enabled is read right after GetData returns, so it is true only if the callback has
            // already run and found EXP3 enabled. A null project gives false.
            this.Service.GetData((_project, exception) =>
            {
                enabled = _project?.IoExpander.EXP3.Enable == true;
            });
            return enabled;
        }
        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                WaitParsing();
                // Parsing is awaited before the lookup. A non-string parameter or an unknown name
                // does nothing, and the finally block restores the cursor in every case.
                if (parameter is string select && RefactoringService.FindSection(select, out CodeSection m_Section))
                {
                    LayoutManager.JumpTo(m_Section.StartLocation.Line, m_Section.StartLocation.Column);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
