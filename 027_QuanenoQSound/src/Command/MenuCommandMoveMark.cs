/*
 * Records a mark move as an undo step. The constructor captures the cue point with its current
 * sample offset plus the given old offset. Run pushes the entry, refreshes the split preview and
 * flags the file as changed.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.UndoRedo;
using Quaneno.Audio.Wave;

namespace Quaneno.QSound.Command
{
    class MenuCommandMoveMark : MenuCommand
    {
        readonly ModifyCuePoint cue;

        public MenuCommandMoveMark(Quaneno.Audio.Wave.WaveCue.WaveCuePoint cuePoint, int oldOffset)
        {
            cue = new ModifyCuePoint(cuePoint, cuePoint.SampleOffset) { OldValue = oldOffset };
        }

        public override void Run()
        {
            CurrentFile.UndoManager.Push(new UndoMoveMark(cue) { Title = "Move Mark" });
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }
    }
}
