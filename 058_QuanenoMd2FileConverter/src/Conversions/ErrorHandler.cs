/*
 * Gathers conversion errors in one list that callers read through Errors. Both overloads wrap
 * their details in an Md2ConverterMidiError. The shorter overload always records the error as not
 * being a warning.
 */
using Quaneno.Md2FileConverter.Core;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Conversions
{
    class ErrorHandler
    {
        public List<Md2ConverterError> Errors { get; } = new List<Md2ConverterError>();

        public void AddError(string fileName, string description, bool isWarning, MidiLocation location)
        {
            Errors.Add(new Md2ConverterMidiError(fileName, description, isWarning, location));
        }

        public void AddError(string fileName, string description, MidiLocation location)
        {
            Errors.Add(new Md2ConverterMidiError(fileName, description, false, location));
        }
    }
}
