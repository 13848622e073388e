/*
 * Edit-menu commands for selection work on the active editor content. Each CanExecute checks that
 * the content is present or allows the action and that no build is running; the delete and comment
 * commands also check the debugger mode. Each Execute makes one call on LayoutManager.Content. The
 * uncomment command reuses the comment command's checks and only swaps the call it makes.
 */
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
namespace Quaneno.QCode.Wpf.Command.Menu
{
    public class EditCommand_SelectAll: EditCommand
    {
        public EditCommand_SelectAll(BuildService builder) : base(builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return (LayoutManager.Content?.EnableSelectAll == true) && !Builder.IsBuilding;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.SelectAll();
        }
    }
    public class EditCommand_Delete : EditCommand
    {
        public EditCommand_Delete(BuildService builder, DebugService debug) : base(builder, debug)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Delete needs the debugger to be fully idle (mode None), which is stricter than the
            // comment commands, which only exclude Debug mode.
            return (LayoutManager.Content?.EnableDelete == true) && !Builder.IsBuilding && Debugger.Mode == DebugMode.None;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.Delete();
        }
    }
    public class EditCommand_Comment : EditCommand
    {
        public EditCommand_Comment(BuildService builder, DebugService debug) : base(builder, debug)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return LayoutManager.Content != null && !Builder.IsBuilding && !(Debugger.Mode == DebugMode.Debug);
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.CommentSelection();
        }
    }
    /// <summary>
    /// CanExecute is inherited, so uncommenting is enabled under exactly the same conditions as
    /// commenting.
    /// </summary>
    public class EditCommand_UnComment : EditCommand_Comment
    {
        public EditCommand_UnComment(BuildService builder, DebugService debug) : base(builder, debug)
        {
        }
       

        public override void Execute(object parameter)
        {
            LayoutManager.Content.UnCommentSelection();
        }
    }

}
