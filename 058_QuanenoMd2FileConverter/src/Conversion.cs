/*
 * Runs one conversion: builds an EventCodeStateConversion from the MIDI files, the IDB file and
 * the options, then runs it with the progress handler and the options' Token and returns its
 * result unchanged.
 */
using Quaneno.Audio;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using System.Collections.Generic;
using NAudio.Midi;
using Quaneno.Md2FileConverter.Conversions;
using Quaneno.Md2FileConverter.Core;

namespace Quaneno.Md2FileConverter
{
    class Conversion
    {   
        public Md2FileConvertToM5XFileResult Start(IEnumerable<Md2MidiFile> midiFiles, IdbFileV2Format idbFile, Md2FileConverterOptions options, IProgressHandler handler)
        {
             EventCodeStateConversion conversion = new EventCodeStateConversion(midiFiles, idbFile, options);
             return conversion.Convert(handler, options.Token);
        }
    }
}
