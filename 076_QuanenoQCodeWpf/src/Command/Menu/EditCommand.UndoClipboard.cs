/*
 * Edit menu commands that pass undo, redo, cut, copy and paste on to the active editor content.
 * Each one is enabled only while that content reports the action as available and no build is
 * running. Undo and redo are blocked only in Debug mode, while cut and paste need the mode to be
 * None, so every other debugger mode disables them too.
 */
using Quaneno.QCode.Wpf.Service;
using GalaSoft.MvvmLight.Command;
using Quaneno.Gui;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Core;
using System.Media;
using Quaneno.QCode.Parser;

 namespace Quaneno.QCode.Wpf.Command.Menu
{

    public class EditCommand_Undo : EditCommand
    {
        public EditCommand_Undo(BuildService builder, DebugService debug) : base(builder,debug)
        {

        }
        public override bool CanExecute(object parameter)
        {
            // With the null-conditional and ?? false, having no open content counts as disabled;
            // Execute dereferences Content directly, so it depends on CanExecute having passed
            // first.
            return !Builder.IsBuilding && (LayoutManager.Content?.EnableUndo ?? false) && Debugger.Mode != DebugMode.Debug;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.Undo();
        }
    }

    public class EditCommand_Redo : EditCommand
    {
        public EditCommand_Redo(BuildService builder, DebugService debug) : base(builder, debug)
        {

        }
        public override bool CanExecute(object parameter)
        {
            return (LayoutManager.Content?.EnableRedo ?? false) && !Builder.IsBuilding && Debugger.Mode != DebugMode.Debug;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.Redo();
        }
    }
    public class EditCommand_Cut : EditCommand
    {
        public EditCommand_Cut(BuildService builder, DebugService debug) : base(builder,debug)
        {

        }
        public override bool CanExecute(object parameter)
        {
            return                   
                (LayoutManager.Content?.EnableCut ?? false) 
                && !Builder.IsBuilding
                && Debugger.Mode == DebugMode.None;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.Cut();
        }
    }
    public class EditCommand_Copy : EditCommand
    {
        /// <summary>
        /// Copy passes no debug service, so its CanExecute never reads the debugger.
        /// </summary>
        public EditCommand_Copy(BuildService builder) : base(builder, null)
        {

        }
        public override bool CanExecute(object parameter)
        {
            // Copy is left enabled during debugging, and only a running build or content without a
            // selection to copy disables it.
            return (LayoutManager.Content?.EnableCopy ?? false) && !Builder.IsBuilding;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.Copy();
        }
    }
    public class EditCommand_Paste : EditCommand
    {
        public EditCommand_Paste(BuildService builder, DebugService debug) : base(builder, debug)
        {

        }
        public override bool CanExecute(object parameter)
        {
            return 
                (LayoutManager.Content?.EnablePaste ?? false) 
                && !Builder.IsBuilding 
                && Debugger.Mode == DebugMode.None;
        }
        public override void Execute(object parameter)
        {
            LayoutManager.Content.Paste();
        }
    }
}
