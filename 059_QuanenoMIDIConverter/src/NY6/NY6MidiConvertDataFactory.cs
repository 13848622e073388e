/*
 * Picks one converter object for each MIDI event by its command code and hands it the conversion,
 * so the converter can work on that conversion's shared state. Kinds that are not handled get
 * NullEventDataConvert, so the caller can always call Execute.
 */
namespace Quaneno.MIDIConverter.NY6
{
    using Quaneno.Audio.Midi;
    using NAudio.Midi;
    internal class NY6MidiConvertDataFactory
    {
        public static NY6MidiEventConvertFunctionBase Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent)
        {
            switch(midiEvent.CommandCode)
            {
                case MidiCommandCode.NoteOn:
                    {
                        var noteOnOff = midiEvent as NoteOnEvent;
                        // Note-on and note-off sets both arrive under the NoteOn command code, so
                        // the wrapper type decides which converter is used.
                        if (noteOnOff is NoteOnEventSet)
                        {
                            return new NoteOnEventDataConvert(conversion, noteOnOff);
                        }
                        else if (noteOnOff is NoteOffEventSet)
                        {
                            var noteOff = noteOnOff as NoteOffEventSet;
                            return new NoteOffEventDataConvert(conversion, noteOff);
                        }
                        else
                        {
                            // A plain NoteOnEvent that is neither set type is passed to the null
                            // converter.
                            return new NullEventDataConvert(conversion);
                        }
                    }
                case MidiCommandCode.ControlChange:
                    {
                        // The as-casts in these branches give null when the object is not the
                        // expected NAudio type, and that null is passed on to the converter.
                        var ctrlChange = midiEvent as ControlChangeEvent;
                        return new ControlChangeEventDataConvert(conversion, ctrlChange);
                    }
                case MidiCommandCode.PatchChange:
                    {
                        var patchChange = midiEvent as PatchChangeEvent;
                        return new PatchChangeEventDataConvert(conversion, patchChange);
                    }
                case MidiCommandCode.PitchWheelChange:
                    {
                        var pitchChange = midiEvent as PitchWheelChangeEvent;
                        return new PitchWheelChangeEventDataConvert(conversion, pitchChange);
                    }
                case MidiCommandCode.MetaEvent:
                    {
                        var metaEvent = midiEvent as NAudio.Midi.MetaEvent;
                        return new MetaEventDataConvert(conversion, metaEvent);
                    }
                default:
                    // Events with other command codes, such as aftertouch, produce a null
                    // converter.
                    return new NullEventDataConvert(conversion);
            }
        }
    }
}
