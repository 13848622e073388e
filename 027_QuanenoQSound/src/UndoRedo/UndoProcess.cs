/*
 * Undo step for processing that can replace the whole file: its samples, its wave format and its
 * cue points. The constructor reads the file's current cues, samples and format as the state Redo
 * reapplies, so the step is built after processing. The parameters supply the state Undo brings
 * back. Each direction swaps all three, sets IsProcess, reopens the file in the wave view and
 * refreshes the function panel.
 */
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.UndoRedo
{
    class UndoProcess : AbstractUndo
    {
        short[] _newData;
        short[] _oldData;
        WaveFormat _newFormat;
        WaveFormat _oldFormat;
        WaveCuePoint[] _oldCue;
        WaveCuePoint[] _newCue;

        public UndoProcess(QSoundFile file, short[] newData , WaveFormat newFormat , WaveCuePoint[] newCuePoints)
        {
           _oldCue = newCuePoints;
           _oldData = newData;
           _oldFormat = newFormat;
           _newCue = file.CuePoints.ToArray();
           _newData = file.Samples.ToArray();
           _newFormat = file.Format;
        }

        public override void Redo()
        {
            if (_newCue != null)
            {
                CurrentFile.CuePoints.Clear();
                CurrentFile.CuePoints.AddRange(_newCue);
            }
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_newData);
            CurrentFile.Format = _newFormat;
            // IsProcess is true after Redo and false after Undo. The changed flag is set to true
            // here, while Undo takes it from the base snapshot through RecoverFile.
            CurrentFile.IsProcess = true;
            CurrentFile.IsFileChange = true;
            FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
            FormSingleton.SplitPreviewComponent.UpdateItem();
            FormSingleton.MainForm.RefreshFunctionPanel();
        }

        public override void Undo()
        {
            CurrentFile.CuePoints.Clear();
            CurrentFile.CuePoints.AddRange(_oldCue);
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_oldData);
            CurrentFile.Format = _oldFormat;
            CurrentFile.IsProcess = false;
            FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
            FormSingleton.MainForm.RefreshFunctionPanel();
        }
    }
}
