/*
 * Undo step for deleting a cue point. It holds the removed WaveCuePoint itself, so undo re-adds
 * that same instance to the current file's cue list and redo removes it again, refreshing the
 * marks and the split preview each time.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Service;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.UndoRedo
{
    class UndoRemoveMark : AbstractUndo
    {
        readonly WaveCuePoint _cuePoint;
        
        public UndoRemoveMark(WaveCuePoint cuePoint)
        {
            _cuePoint = cuePoint;
        }

        public override void Undo()
        {
            CurrentFile.CuePoints.Add(_cuePoint);
            FormSingleton.WaveComponent.ModifyMarks();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
        public override void Redo()
        {
            ProjectService.CurrentItem.IsFileChange = true;
            ProjectService.CurrentItem.CuePoints.Remove(_cuePoint);
            FormSingleton.WaveComponent.ModifyMarks();
            FormSingleton.SplitPreviewComponent.UpdateItem();

        }

    }
}
