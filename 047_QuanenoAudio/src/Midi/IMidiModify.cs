/*
 * A single modification step that takes a NAudio MidiEventCollection and returns a collection.
 */
using NAudio.Midi;
namespace Quaneno.Audio.Midi
{
    public interface IMidiModify
    {
        MidiEventCollection Modify(MidiEventCollection inputEvents);
    }
}
