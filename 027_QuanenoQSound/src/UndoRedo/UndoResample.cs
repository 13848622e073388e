/*
 * Undo step for resampling the current file, keeping full before-and-after copies of the format
 * and samples. The constructor takes the old format and samples from the caller and reads the new
 * ones from the file, so it must be built after resampling. Redo and undo each move the cue
 * offsets, swap the format, replace the whole sample list and reopen the file in the wave view;
 * undo then calls RecoverFile.
 */
using System.Collections.Generic;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.WSK;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;

namespace Quaneno.QSound.UndoRedo
{
    class UndoResample : AbstractUndo
    {
        short[] _oldData;
        short[] _newData;
        WaveFormat _oldFormat;
        WaveFormat _newFormat;
        List<ModifyCuePoint> _modifyCues;

        public UndoResample(QSoundFile file, WaveFormat oldFormat, short[] oldData, List<ModifyCuePoint> modifyCues)
        {
            _oldFormat = oldFormat;
            _oldData = oldData;
            _newFormat = file.Format;
            // ToArray makes a copy, so later edits to the file's sample list leave the stored new
            // data unchanged.
            _newData = file.Samples.ToArray();
            _modifyCues = modifyCues;
        }

        public override void Redo()
        {
            foreach (var item in _modifyCues)
            {
                item.Cue.SampleOffset = item.NewValue;
                item.Cue.Position = item.NewValue;
            }
            CurrentFile.Format = _newFormat;
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_newData);
            CurrentFile.IsFileChange = true;
            FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
            FormSingleton.SplitPreviewComponent.UpdateItem();
            FormSingleton.MainForm.RefreshFunctionPanel();
        }
        public override void Undo()
        {
            foreach (var item in _modifyCues)
            {
                item.Cue.SampleOffset = item.OldValue;
                item.Cue.Position = item.OldValue;
            }
            CurrentFile.Format = _oldFormat;
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_oldData);
            FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
