using NAudio.Midi;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Converts one MIDI event into chip event data of the conversion it belongs to.
    /// </summary>
    internal abstract class AbstractMidiEventConvertFunctionBase<T, V> : IMidiEventConvertFunction
        where T : AbstractQMidiConfig
        where V : AbstractConvertMidiEventData<T>
    {
        protected AbstractMidiEventConvertFunctionBase(V convertMidiEventData, T config)
        {
            Conversion = convertMidiEventData;
            Config = config;
        }

        protected V Conversion { get; }

        protected T Config { get; }

        protected ErrorHandler ErrorHandler => Conversion.ErrorHandler;

        protected abstract ChipFamily ChipFamily { get; }

        /// <summary>
        /// Adds a message located at the event's channel and time; note events also give their note
        /// number.
        /// </summary>
        protected void Message(MidiErrorCode code, MidiEvent midiEvent, params object[] parameter)
        {
            // Note number 0 is reported for events that are not note events.
            var noteNumber = 0;

            if (midiEvent is NoteEvent noteEvent)
            {
                noteNumber = noteEvent.NoteNumber;
            }

            var data = Conversion.MidiEventsInfo;
            var loc = MidiEventHelper.CalculateMidiLocation(data.TimeSignatures,
                data.DeltaTicksPerQuarterNote, midiEvent.Channel,
                midiEvent.AbsoluteTime);

            ErrorHandler.AddError(code, data.FilePath, loc, noteNumber, parameter);
        }

        public abstract MidiConvertResultCode Execute();
    }
}
