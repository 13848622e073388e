/*
 * Undo step for a split, holding full copies of the sample list and the cue points from before and
 * after. The constructor reads the file's current samples as the new data but the file's current
 * cue points as the old ones. It must therefore be built after the samples change and before the
 * new cue points are applied.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.UndoRedo
{
    class UndoSplit : AbstractUndo
    {
        private short[] _oldData;
        private short[] _newData;

        private WaveCuePoint[] _oldCuePoints;
        private WaveCuePoint[] _newCuePoints;

        public UndoSplit(short[] oldData, WaveCuePoint[] newCuePoints)
        {
            _oldData = oldData;
            _newData = CurrentFile.Samples.ToArray();

            _oldCuePoints = CurrentFile.CuePoints.ToArray();
            _newCuePoints = newCuePoints;
        }

        public override void Redo()
        {
            CurrentFile.CuePoints.Clear();
            CurrentFile.CuePoints.AddRange(_newCuePoints);
            CurrentFile.Samples.Clear();
            CurrentFile.IsFileChange = true;
            CurrentFile.Samples.AddRange(_newData);
            FormSingleton.WaveComponent.ModifyData();
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }
        public override void Undo()
        {
            CurrentFile.CuePoints.Clear();
            CurrentFile.CuePoints.AddRange(_oldCuePoints);
            // Clearing and then adding swaps the contents in place, so the file keeps the same
            // list object.
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_oldData);
            FormSingleton.WaveComponent.ModifyData(baseLineStart, selectedLength);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }
    }
}
