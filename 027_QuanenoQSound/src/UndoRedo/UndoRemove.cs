/*
 * Undo step for deleting a range of samples from the current file. The constructor copies the
 * samples from offset to offset+length, so it must be built while that range is still in the file.
 * Redo moves the affected cues to their new offsets and removes the range again. Undo moves the
 * cues back, reinserts the copy at the same offset and calls RecoverFile.
 */
using System.Collections.Generic;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.WSK;

namespace Quaneno.QSound.UndoRedo
{
    class UndoRemove : AbstractUndo
    {
        int _offset;
        short[] _data;
        List<ModifyCuePoint> _modifyCues;
        
        public UndoRemove(int offset, int length, List<ModifyCuePoint> modifyCues)
        {
            _offset = offset;
            _data = CurrentFile.Samples.GetRange(offset, length).ToArray();
            _modifyCues = modifyCues;
        }

        public override void Redo()
        {
            foreach (var item in _modifyCues)
            {
                item.Cue.SampleOffset = item.NewValue;
                item.Cue.Position = item.NewValue;
            }
            // The saved copy's length sets how many samples go, e.g. offset 100 with 50 saved
            // samples removes indices 100 to 149.
            CurrentFile.Samples.RemoveRange(_offset, _data.Length);
            CurrentFile.IsFileChange = true;
            FormSingleton.WaveComponent.ModifyData(_offset, 0);
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }
        public override void Undo()
        {
            foreach (var item in _modifyCues)
            {
                item.Cue.SampleOffset = item.OldValue;
                item.Cue.Position = item.OldValue;
            }
            CurrentFile.Samples.InsertRange(_offset, _data);
            FormSingleton.WaveComponent.ModifyData(baseLineStart, selectedLength);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }
    }
}
