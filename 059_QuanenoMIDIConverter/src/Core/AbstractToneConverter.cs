/*
 * Entry point for converting MIDI input to one chip family. Convert checks the config type, turns
 * every input file into a typed tone file, runs the family's event converter and, when an output
 * stream provider is set, exports the result. Subclasses supply the file reader, the converter and
 * the exporter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core;

internal abstract class
    AbstractToneConverter<T, V> : IToneConverter where T : AbstractToneConfig
    where V : AbstractQuanenoToneFile
{
    public IMidiConvertResult Convert(AbstractToneConfig config)
    {
        // A config of another family is rejected with E0008 instead of being converted.
        if (config is not T midiConfig)
        {
            throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0008, config.ChipFamily));
        }

        // Each entry's raw bytes are read from a MemoryStream, and the file name is rebuilt from
        // the entry's name and type.
        return Convert(
            config.MidiFile.Select(midiFileName =>
                GetMidiInfoProvider(
                    new MemoryStream(midiFileName.Datas),
                    IOUtils.CombineExtension(midiFileName.FileName, midiFileName.FileType)))
            , midiConfig);
    }

    protected internal abstract V GetMidiInfoProvider(MemoryStream stream, string fileName);

    private MessageToneConvertFullResult Convert(IEnumerable<V> midiFiles, T config)
    {
        var midiConvertFullResult = GetConverter(midiFiles, config).Convert();
        var txxFileConverterResultExporter =
            GetMXXFileConverterResultExporter(midiConvertFullResult as AbstractToneConvertFullResult<V>);

        // Export is skipped when there is no provider, but the result is returned either way.
        if (config.OutputStreamProvider != null)
        {
            txxFileConverterResultExporter.Export(config.OutputStreamProvider, config);
        }

        return midiConvertFullResult;
    }

    protected abstract AbstractConvertToneEventData<T> GetConverter(IEnumerable<V> midiFiles, T config);

    protected abstract AbstractTXXFileConverterResultExporter<V, T> GetMXXFileConverterResultExporter(
        AbstractToneConvertFullResult<V> midiConvertFullResult);
}
