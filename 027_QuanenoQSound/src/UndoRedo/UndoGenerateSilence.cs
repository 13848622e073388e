/*
 * Undo step for inserting silence at the selection start saved by the base constructor. Redo
 * inserts a block of zero samples, moves the affected cue points to their new values and marks the
 * file changed. Undo restores the cue points, removes the same block and restores the base
 * snapshot.
 */
using System.Collections.Generic;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    class UndoGenerateSilence : AbstractUndo
    {
        readonly int _length;
        readonly List<ModifyCuePoint> _modifyCues;

        public UndoGenerateSilence(int offset, int length, List<ModifyCuePoint> modifyCues)
        {
            _length = length;
            _modifyCues = modifyCues;
        }

        public override void Redo()
        {
            // A new short array is zero-filled, so this gives _length samples of silence.
            short[] samples = new short[_length];
            CurrentFile.Samples.InsertRange(baseLineStart, samples);
            CurrentFile.IsFileChange = true;
            foreach (ModifyCuePoint item in _modifyCues)
            {
                item.Cue.SampleOffset = item.NewValue;
                item.Cue.Position = item.NewValue;
            }
            FormSingleton.WaveComponent.ModifyData(baseLineStart, _length);
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }

        public override void Undo()
        {
            foreach (ModifyCuePoint item in _modifyCues)
            {
                item.Cue.SampleOffset = item.OldValue;
                item.Cue.Position = item.OldValue;
            }
            // Removes exactly what Redo inserted: with baseLineStart 1000 and _length 441, samples
            // 1000 to 1440 are removed.
            CurrentFile.Samples.RemoveRange(baseLineStart, _length);
            FormSingleton.WaveComponent.ModifyData(baseLineStart, 0);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
