/*
 * Chooses the converter object for one NAudio MIDI event by its command code. Note-on, control
 * change, patch change, pitch-wheel change and meta events each get their own converter, built
 * from the shared conversion data and the event cast to its NAudio type. Any other code gets a
 * NullEventDataConvert, so callers receive an object rather than null.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
namespace Quaneno.MIDIConverter.VALRATRA
{
    class NY7MidiConvertDataFactory
    {
        public static NY7MidiEventConvertFunctionBase Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent)
        {
            switch (midiEvent.CommandCode)
            {
                case MidiCommandCode.NoteOn:       
                    NoteOnEvent noteOnEvent = (midiEvent as NoteOnEvent);
                    return new NoteOnEventDataConvert(conversion, noteOnEvent);
                case MidiCommandCode.ControlChange:
                    ControlChangeEvent controlChangeEvent = (midiEvent as ControlChangeEvent);
                    return new ControlChangeEventDataConvert(conversion, controlChangeEvent);
                case MidiCommandCode.PatchChange:
                    PatchChangeEvent patchChangeeEvent = (midiEvent as PatchChangeEvent);
                    return new PatchChangeEventDataConvert(conversion, patchChangeeEvent);
                case MidiCommandCode.PitchWheelChange:
                    PitchWheelChangeEvent pitchWheelChangeEvent = (midiEvent as PitchWheelChangeEvent);
                    return new PitchWheelChangeEventDataConvert(conversion, pitchWheelChangeEvent);
                case MidiCommandCode.MetaEvent:
                    MetaEvent metaEvent = (midiEvent as MetaEvent);
                    return new MetaEventDataConvert(conversion, metaEvent);
                // Note-off, aftertouch, system-exclusive and other unlisted command codes end up
                // here.
                default:
                    return new NullEventDataConvert(conversion);
            }
        }
    }
}
