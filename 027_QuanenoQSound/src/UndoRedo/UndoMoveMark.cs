/*
 * Undo step for moving one cue point. Redo sets both its Position and SampleOffset to the new
 * value and marks the file changed. Undo sets both back to the old value and restores the base
 * snapshot. Both directions refresh the marks and the split preview.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    class UndoMoveMark : AbstractUndo
    {
        readonly ModifyCuePoint _modifyCue;

        public UndoMoveMark(ModifyCuePoint modifyCue)
        {
            _modifyCue = modifyCue;
        }

        public override void Redo()
        {
            _modifyCue.Cue.Position = _modifyCue.NewValue;
            _modifyCue.Cue.SampleOffset = _modifyCue.NewValue;
            CurrentFile.IsFileChange = true;
            FormSingleton.WaveComponent.ModifyMarks();
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }

        public override void Undo()
        {
            _modifyCue.Cue.Position = _modifyCue.OldValue;
            _modifyCue.Cue.SampleOffset = _modifyCue.OldValue;
            FormSingleton.WaveComponent.ModifyMarks();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
