using System.Collections.Generic;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Collects the errors and warnings of a conversion in the order they are raised.
    /// </summary>
    internal class ErrorHandler
    {
        internal List<MidiConverterError> Errors { get; } = new List<MidiConverterError>();

        internal void AddError(MidiConverterError error)
        {
            Errors.Add(error);
        }

        /// <summary>
        /// Adds the message of the code for a song, at a place in it when a location is given; W
        /// codes are warnings.
        /// </summary>
        internal void AddError(MidiErrorCode code, string filePath, MidiLocation location, int noteNumber, params object[] parameter)
        {
            Errors.Add(new MidiConvertMidiFileError(code.GetNumber(), filePath, code.GetMaessage(parameter), !code.IsError(), location, noteNumber));
        }

        /// <summary>
        /// Adds the message of the code for a whole song.
        /// </summary>
        internal void AddError(MidiErrorCode code, string filePath, params object[] parameter)
        {
            AddError(code, filePath, null, 0, parameter);
        }
    }
}
