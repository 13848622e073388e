/*
 * Undo step for clearing every cue point of the current file. The constructor keeps the cue points
 * present before the clear. Redo clears them again through the menu command. Undo appends the kept
 * points back, refreshes the marks and restores the base snapshot.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;
using Quaneno.Undo;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.UndoRedo
{
    class UndoClearAllMark : AbstractUndo
    {
        readonly WaveCuePoint[] _cuePoints;

        public UndoClearAllMark()
        {
            _cuePoints = CurrentFile.CuePoints.ToArray();
        }

        public override void Redo()
        {
            MenucommandClearAllMark markClear = new MenucommandClearAllMark();
            markClear.ClearAllCuePoints();
        }

        public override void Undo()
        {
            CurrentFile.CuePoints.AddRange(_cuePoints);
            FormSingleton.WaveComponent.ModifyMarks();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
