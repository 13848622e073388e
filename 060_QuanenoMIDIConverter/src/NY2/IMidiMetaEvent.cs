/*
 * Meta event that adds a sub-type, such as marker, tempo, time signature or key signature.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiMetaEvent : IMidiEvent
    {
        E_MidiMetaSubEvents MetaEventType { get; set; }
    }
}
