/*
 * Two MIDI event modification items: Track is zero and Channel is one.
 */
namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// MIDIイベント修正項目
    /// </summary>
    public enum ModifyMidiEventBy : int
    {
        Track = 0,
        Channel,
	}
}
