/*
 * Undo step for pasting over the selection. The constructor keeps the samples the paste replaces,
 * so it must run before the paste changes the file. It also keeps the pasted data, the cue points
 * the paste moved and the new cue points it adds. Redo replaces the old range with the pasted
 * data, adds the new cues and selects the pasted range. Undo reverses each of those steps and
 * restores the saved selection.
 */
using System.Collections.Generic;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.UndoRedo
{
    class UndoPaste : AbstractUndo
    {
        readonly short[] _data_Default;
        readonly short[] _data_Paste;
        readonly int _offset;
        readonly List<ModifyCuePoint> _modifyCues;
        readonly List<WaveCuePoint> _increaseCue;

        public UndoPaste(
            int offset,
            int length,
            short[] data_Paste,
            List<ModifyCuePoint> modifyCues,
            List<WaveCuePoint> increaseCue
        )
        {
            // A zero length means nothing was selected, so nothing is read and the replaced block
            // is empty. Otherwise offset 200 with length 100 keeps samples 200 to 299. CurrentFile
            // is already set here because the base constructor ran first.
            _data_Default = length == 0 ? new short[0] : CurrentFile.Samples.GetRange(offset, length).ToArray();
            _offset = offset;
            _data_Paste = data_Paste;
            _modifyCues = modifyCues;
            _increaseCue = increaseCue;
        }

        public override void Redo()
        {
            // An empty replaced block means the paste was a plain insert, so nothing is removed
            // first.
            if (_data_Default.Length != 0)
            {     
                CurrentFile.Samples.RemoveRange(_offset, _data_Default.Length);
            }
            CurrentFile.Samples.InsertRange(_offset, _data_Paste);
            CurrentFile.CuePoints.AddRange(_increaseCue.ToArray());
            foreach (ModifyCuePoint item in _modifyCues)
            {
                item.Cue.SampleOffset = item.NewValue;
                item.Cue.Position = item.NewValue;
            }
            FormSingleton.WaveComponent.ModifyData(_offset, _data_Paste.Length);
            FormSingleton.WaveComponent.SetSelect(_offset, _data_Paste.Length);
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }

        public override void Undo()
        {
            CurrentFile.Samples.RemoveRange(_offset, _data_Paste.Length);
            if (_data_Default != null)
            {
                CurrentFile.Samples.InsertRange(_offset, _data_Default);
            }
            foreach (WaveCuePoint item in _increaseCue)
            {
                CurrentFile.CuePoints.Remove(item);
            }
            foreach (ModifyCuePoint item in _modifyCues)
            {
                item.Cue.SampleOffset = item.OldValue;
                item.Cue.Position = item.OldValue;
            }
            FormSingleton.WaveComponent.ModifyData(baseLineStart, selectedLength);
            FormSingleton.WaveComponent.MoveBaseLine(baseLineStart);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
