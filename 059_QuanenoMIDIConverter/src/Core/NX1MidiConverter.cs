/*
 * Supplies the NX1 pieces that the generic MIDI converter base asks for: the MNX result exporter,
 * the define project writer, the event converter, the MIDI info provider and the head and tail
 * encoding defaults. The second class does the same for TELTENIX tone conversion. It pairs
 * TELTENIXMidiInfoProvider with TELTENIXConvertToneEventData and the T8LX exporter.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using VoiceOutput = Quaneno.MIDIConverter.Core.VoiceOutput;

namespace Quaneno.MIDIConverter.Core
{
    internal class NX1MidiConverter : AbstractMidiConverter<NX1QMidiConfig, NX1MidiInfoProvider>
    {
        protected override AbstractMXXFileConverterResultExporter<NX1QMidiConfig, NX1MidiInfoProvider> GetMXXFileConverterResultExporter(AbstractMidiConvertFullResult<NX1QMidiConfig, NX1MidiInfoProvider> midiConvertFullResult)
        {
            return new MNXFileConverterResultExporter(midiConvertFullResult);
        }

        protected override IMIDIProjectWriter<NX1QMidiConfig> GetProjectWriter()
        {
            return new NX1DefineMIDIProjectWriter();
        }

        protected override AbstractConvertMidiEventData<NX1QMidiConfig> GetConverter(IEnumerable<NX1MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat instrumentDatabaseFormat, NX1QMidiConfig config)
        {
            return new NX1ConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
        }

        internal protected override NX1MidiInfoProvider GetMidiInfoProvider(MemoryStream stream, string fileName, AbstractQMidiConfig config)
        {
            // The configured MIDIChannel value becomes the provider's channel limit.
            return new NX1MidiInfoProvider(stream, fileName, config.MIDIChannel);
        }

        protected override VibratoConfig GetVibratoConfig(Audio.Idb3.SubPatch subPatch)
        {
            // The sub-patch is not read; every NX1 patch gets a default VibratoConfig.
            return new VibratoConfig();
        }

        protected override HeadTailEncodingFactor GetEncodingFactor(EncodingFactor encodingFactor)
        {
            // Without an NXP encoding factor, the head defaults to ADPCM_S48 and the tail to
            // ADPCM_S48_WithoutNoiseCancel. Otherwise both ends are taken from the NXP values
            // through ConvertEncodingFactor.
            return new HeadTailEncodingFactor
            {
                HeadEncodingFactor = encodingFactor.NXPEncodingFactor == null ? VoiceEncodingAlgorithm.ADPCM_S48 : ConvertEncodingFactor(encodingFactor.NXPEncodingFactor.HeadEncodingFactor),
                TailEncodingFactor = encodingFactor.NXPEncodingFactor == null ? VoiceEncodingAlgorithm.ADPCM_S48_WithoutNoiseCancel : ConvertEncodingFactor(encodingFactor.NXPEncodingFactor.TailEncodingFactor),
            };
        }
    }
    /// <summary>
    /// Tone conversion for TELTENIX: builds TELTENIX providers and converters, and exports T8LX files.
    /// </summary>
    internal class TELTENIXToneConverter : AbstractToneConverter<TELTENIXToneConfig, TELTENIXMidiInfoProvider>
    {
        internal protected override TELTENIXMidiInfoProvider GetMidiInfoProvider(MemoryStream stream, string fileName)
        {
            // Unlike the NX1 provider, no channel limit is passed here.
            return new TELTENIXMidiInfoProvider(stream, fileName);
        }
        protected override AbstractConvertToneEventData<TELTENIXToneConfig> GetConverter(IEnumerable<TELTENIXMidiInfoProvider> midiFiles, TELTENIXToneConfig config)
        {
            return new TELTENIXConvertToneEventData(midiFiles, config);
        }

        protected override AbstractTXXFileConverterResultExporter<TELTENIXMidiInfoProvider, TELTENIXToneConfig> GetMXXFileConverterResultExporter(AbstractToneConvertFullResult<TELTENIXMidiInfoProvider> midiConvertFullResult)
        {
            // Although the method name refers to MXX files, for tones it returns the T8LX
            // exporter.
            return new T8LXFileConverterResultExporter(midiConvertFullResult);
        }
    }
}
