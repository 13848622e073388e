/*
 * Undo step for adding cue points. Undo removes each given point from the current item and
 * restores the base snapshot and selection. Redo appends the points again and marks the file
 * changed.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Service;
using Quaneno.Undo;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.UndoRedo
{
    class UndoInsertMark : AbstractUndo
    {
        readonly WaveCuePoint[] _cuePoints;

        public UndoInsertMark(WaveCuePoint[] cuePoints)
        {
            _cuePoints = cuePoints;
        }

        public override void Undo()
        {
            // A null array makes Undo leave the file, marks and view untouched.
            if (_cuePoints != null)
            {
                foreach (WaveCuePoint cp in _cuePoints)
                {
                    ProjectService.CurrentItem.CuePoints.Remove(cp);
                }
                FormSingleton.WaveComponent.ModifyMarks();
                RecoverFile();
                FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
                SetSelectedArea();
            }
        }

        public override void Redo()
        {
            ProjectService.CurrentItem.CuePoints.AddRange(_cuePoints);
            FormSingleton.WaveComponent.ModifyMarks();
            FormSingleton.SplitPreviewComponent.UpdateItem();
            // Redo sets the changed flag directly, whereas Undo returns it to its saved value
            // through RecoverFile.
            ProjectService.CurrentItem.IsFileChange = true;
        }
    }
}
