/*
 * Undo records for the script editor. Each record keeps the editor plus a before and an after
 * IScript. Undo hands the before script to ScriptEditorControl.ReplaceScriptData and Redo hands it
 * the after script, so the record's effect depends entirely on that method. The three concrete
 * classes behave the same and differ only in type; ScriptEditorControl picks one according to the
 * EditType reported by a sentence editor.
 */
namespace Quaneno.NorriTec.Gui.ScriptEditor {

    using Quaneno.NorriTec.Core;

    using Quaneno.Undo;

    /// <summary>
    /// Common base so all three edit records can be pushed onto the editor's UndoManager as
    /// IUndoable.
    /// </summary>
    internal abstract class AbstractDataUndo : IUndoable {
        public abstract void Undo ();

        public abstract void Redo ();
    }

    /// <summary>
    /// Record for an added item. Both scripts are stored as given, so a later change to either
    /// object also changes what Undo or Redo replays.
    /// </summary>
    class AddDataUndo : AbstractDataUndo {
        readonly ScriptEditorControl scriptEditor;
        readonly IScript oldScript;
        readonly IScript newScript;

        public AddDataUndo (ScriptEditorControl ScriptEditor, IScript OldScript, IScript NewScript) {
            scriptEditor = ScriptEditor;
            oldScript = OldScript;
            newScript = NewScript;
        }

        #region Override methods
        /// <summary>
        /// Restores the pre-edit script.
        /// </summary>
        public override void Undo () {
            scriptEditor.ReplaceScriptData(oldScript);
        }

        public override void Redo () {
            scriptEditor.ReplaceScriptData(newScript);
        }
        #endregion
    }

    /// <summary>
    /// Record for a removal, with the same before/after replay as the add record.
    /// </summary>
    class RemoveDataUndo : AbstractDataUndo {
        readonly ScriptEditorControl scriptEditor;
        readonly IScript oldScript;
        readonly IScript newScript;

        public RemoveDataUndo (ScriptEditorControl ScriptEditor, IScript OldScript, IScript NewScript) {
            scriptEditor = ScriptEditor;
            oldScript = OldScript;
            newScript = NewScript;
        }

        #region Override methods
        public override void Undo () {
            scriptEditor.ReplaceScriptData(oldScript);
        }

        public override void Redo () {
            scriptEditor.ReplaceScriptData(newScript);
        }
        #endregion
    }

    /// <summary>
    /// Record for a drag-reorder, with the same before/after replay as the add record.
    /// </summary>
    class DragDataUndo : AbstractDataUndo {
        readonly ScriptEditorControl scriptEditor;
        readonly IScript oldScript;
        readonly IScript newScript;

        public DragDataUndo (ScriptEditorControl ScriptEditor, IScript OldScript, IScript NewScript) {
            scriptEditor = ScriptEditor;
            oldScript = OldScript;
            newScript = NewScript;
        }

        #region Override methods
        public override void Undo () {
            scriptEditor.ReplaceScriptData(oldScript);
        }

        public override void Redo () {
            scriptEditor.ReplaceScriptData(newScript);
        }
        #endregion
    }
}
