/*
 * Callbacks for a cue point that moved, which also pass its old offset, and for one that was
 * removed.
 */
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    internal delegate void MarkMoveEventHandel(WaveCuePoint cue, int oldOffset);
    internal delegate void MarkRemoveEventHandel(WaveCuePoint cue);
}
