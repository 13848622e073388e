/*
 * Undo step for adding a replace entry: redo repeats the add through MenuCommand_AddReplace with
 * the stored repeat and target indices, while undo calls RecoverFile and refreshes the split
 * preview for the current file.
 */
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.UndoRedo
{
    class UndoAddReplace : AbstractUndo
    {
        readonly int _repeatIndex;
        readonly int _targetIndex;
        
        public UndoAddReplace(int repeatIndex, int targetIndex)
        {
            _repeatIndex = repeatIndex;
            _targetIndex = targetIndex;
        }

        public override void Redo()
        {
            new MenuCommand_AddReplace().AddReplace(_repeatIndex, _targetIndex);
        }

        public override void Undo()
        {
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }

    }
}
