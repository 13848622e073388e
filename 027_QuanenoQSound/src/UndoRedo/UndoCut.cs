/*
 * Undo step for cutting a sample range. It keeps the cut samples, their offset and the cue points
 * whose positions the cut moved. Redo removes the range again and sets the moved cues to their new
 * values. Undo puts the cues back, reinserts the samples at the same offset, and restores the
 * saved selection and file state.
 */
using System.Collections.Generic;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    class UndoCut : AbstractUndo
    {
        readonly int _offset;
        readonly short[] _data;
        readonly List<ModifyCuePoint> _modifyCues;

        public UndoCut(int offset, short[] data, List<ModifyCuePoint> modifyCues)
        {
            _offset = offset;
            _data = data;
            _modifyCues = modifyCues;
        }

        public override void Redo()
        {
            // With offset 100 and 50 cut samples, samples 100 to 149 are removed and every later
            // sample shifts down by 50.
            CurrentFile.Samples.RemoveRange(_offset, _data.Length);
            foreach (ModifyCuePoint item in _modifyCues)
            {
                item.Cue.SampleOffset = item.NewValue;
                item.Cue.Position = item.NewValue;
            }
            FormSingleton.WaveComponent.ModifyData(_offset, 0);
            FormSingleton.WaveComponent.MoveBaseLine(_offset);
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }

        public override void Undo()
        {
            foreach (ModifyCuePoint item in _modifyCues)
            {
                item.Cue.SampleOffset = item.OldValue;
                item.Cue.Position = item.OldValue;
            }
            CurrentFile.Samples.InsertRange(_offset, _data);
            FormSingleton.WaveComponent.ModifyData(baseLineStart, selectedLength);
            FormSingleton.WaveComponent.SetSelect(baseLineStart, selectedLength);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
