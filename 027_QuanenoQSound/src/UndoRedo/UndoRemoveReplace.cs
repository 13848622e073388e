/*
 * Undo step for removing a replace entry: redo repeats MenuCommand_RemoveReplace on the stored
 * source index, while undo calls RecoverFile and refreshes the split preview for the current item.
 */
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.UndoRedo
{
    class UndoRemoveReplace : AbstractUndo
    {
        readonly int _sourceIndex;
        public UndoRemoveReplace(int sourceIndex)
        {
            this._sourceIndex = sourceIndex;
        }

        public override void Redo()
        {
            new MenuCommand_RemoveReplace().RemoveReplace(_sourceIndex);
        }

        public override void Undo()
        {
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(ProjectService.CurrentItem);
        }
    }
}
