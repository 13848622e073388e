/*
 * NY6 specialisations of the MIDI conversion. The event base class fixes the chip family to NY6
 * and maps MIDI channel numbers to zero-based chip channel indices. The converter plugs NY6 types
 * into each factory hook of the abstract converter. Every instrument sub-patch gets a default
 * VibratoConfig instead of the database's vibrato, and encoding names come from the NY6 part of
 * each encoding factor, falling back to PCM when that part is null.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using SubPatch = Quaneno.Audio.Idb3.SubPatch;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class NY6MidiEventConvertDataBase : AbstractMidiEventConvertDataBase<NY6QMidiConfig>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.NY6;
        protected NY6MidiEventConvertDataBase(MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
        }
        /// <summary>
        /// Channel 10 is first moved to 8, then each channel is made zero-based: 10 → 7, 3 → 2, 1 →
        /// 0. Channels 8 and 10 therefore share index 7.
        /// </summary>
        protected int IcChannelIndex(int channel)
        {
            if(channel == 10)
            {
                channel = 8;
            }

            return channel - 1;
        }
    }

    internal class NY6MidiConverter : AbstractMidiConverter<NY6QMidiConfig, NY6MidiInfoProvider>
    {
        protected override AbstractMXXFileConverterResultExporter<NY6QMidiConfig, NY6MidiInfoProvider> GetMXXFileConverterResultExporter(AbstractMidiConvertFullResult<NY6QMidiConfig, NY6MidiInfoProvider> midiConvertFullResult)
        {
            return new M6XFileConverterResultExporter(midiConvertFullResult);
        }
        protected override IMIDIProjectWriter<NY6QMidiConfig> GetProjectWriter()
        {
            return new NY6DefineMIDIProjectWriter();
        }
        protected override AbstractConvertMidiEventData<NY6QMidiConfig> GetConverter(IEnumerable<NY6MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat instrumentDatabaseFormat, NY6QMidiConfig config)
        {
            return new NY6ConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
        }
        protected internal override NY6MidiInfoProvider GetMidiInfoProvider(MemoryStream stream, string fileName, AbstractQMidiConfig config)
        {
            // Only the config's MIDIChannel setting is passed to the reader, along with the stream
            // and the name.
            return new NY6MidiInfoProvider(stream, fileName, config.MIDIChannel);
        }

        protected override VibratoConfig GetVibratoConfig(SubPatch subPatch)
        {
            return new VibratoConfig();
        }

        protected override HeadTailEncodingFactor GetEncodingFactor(EncodingFactor encodingFactor)
        {
            // A non-null NY6 factor goes through ConvertEncodingFactor, so an unrecognised name
            // gives the value -1, not PCM.
            return new HeadTailEncodingFactor
            {
                HeadEncodingFactor = (encodingFactor.NY6EncodingFactor != null) ? AbstractMidiConverter<NY6QMidiConfig, NY6MidiInfoProvider>.ConvertEncodingFactor(encodingFactor.NY6EncodingFactor.HeadEncodingFactor) : VoiceEncodingAlgorithm.PCM,
                TailEncodingFactor = (encodingFactor.NY6EncodingFactor != null) ? AbstractMidiConverter<NY6QMidiConfig, NY6MidiInfoProvider>.ConvertEncodingFactor(encodingFactor.NY6EncodingFactor.TailEncodingFactor) : VoiceEncodingAlgorithm.PCM
            };
        }
    }
}
