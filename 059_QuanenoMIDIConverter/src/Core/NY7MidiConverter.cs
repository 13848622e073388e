/*
 * Supplies the NY7-specific parts to the shared converter base. These are the M7X exporter, the
 * project writer, an event converter chosen by MIDI format version, a MIDI info provider built
 * with the configured channel, a chip-series check, and the vibrato and encoding-factor lookups.
 * HeadTailEncodingFactor carries the head and tail algorithms that GetEncodingFactor fills in.
 */
using Quaneno.Core;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.VALRATRA;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Converter for the VALRATRA and NY7B_C chip series; other series are refused by VerifiyConfig.
    /// </summary>
    class NY7MidiConverter : AbstractMidiConverter<NY7QMidiConfig, NY7MidiInfoProvider>
    {
        protected override AbstractMXXFileConverterResultExporter<NY7QMidiConfig, NY7MidiInfoProvider>
            GetMXXFileConverterResultExporter(AbstractMidiConvertFullResult<NY7QMidiConfig,NY7MidiInfoProvider> midiConvertFullResult)
            => new M7XFileConverterResultExporter(midiConvertFullResult);

        protected override IMIDIProjectWriter<NY7QMidiConfig> GetProjectWriter() => new NY7DefineMIDIProjectWriter();

        protected override AbstractConvertMidiEventData<NY7QMidiConfig> GetConverter(
            IEnumerable<NY7MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat instrumentDatabaseFormat, NY7QMidiConfig config)
        {
            // V1 and V2 each get their own converter; any other format version returns null.
            if (config.MidiFormatVersion == MidiFormatVersion.V1)
            {
                return new NY7ConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
            }

            if (config.MidiFormatVersion == MidiFormatVersion.V2)
            {
                return new NY7V2ConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
            }

            return null;
        }

        /// <summary>
        /// Only config.MIDIChannel is passed on from the config.
        /// </summary>
        protected internal override NY7MidiInfoProvider GetMidiInfoProvider(MemoryStream stream, string fileName, AbstractQMidiConfig config)
            => new NY7MidiInfoProvider(stream, fileName, config.MIDIChannel);

        /// <summary>
        /// Only the NY7A and NY7B_C series pass this check.
        /// </summary>
        protected override bool VerifiyConfig(NY7QMidiConfig config)
            => config.ChipSeries == MidiChipSeries.NY7A || config.ChipSeries == MidiChipSeries.NY7B_C;

        /// <summary>
        /// Vibrato is taken directly from the sub-patch with no conversion.
        /// </summary>
        protected override Quaneno.Audio.Idb3.VibratoConfig GetVibratoConfig(Quaneno.Audio.Idb3.SubPatch subPatch)
            => subPatch.Vibrato;

        /// <summary>
        /// An encoding factor with no VALRATRA part falls back to Direct for both head and tail.
        /// </summary>
        protected override HeadTailEncodingFactor GetEncodingFactor(Quaneno.Audio.Idb3.EncodingFactor encodingFactor)
            => new HeadTailEncodingFactor
            {
                HeadEncodingFactor = encodingFactor.NY7EncodingFactor == null ? Quaneno.Core.VoiceEncodingAlgorithm.Direct
                    : ConvertEncodingFactor(encodingFactor.NY7EncodingFactor.HeadEncodingFactor),
                TailEncodingFactor = encodingFactor.NY7EncodingFactor == null ? Quaneno.Core.VoiceEncodingAlgorithm.Direct
                    : ConvertEncodingFactor(encodingFactor.NY7EncodingFactor.TailEncodingFactor)
            };
    }

    /// <summary>
    /// Both properties default to VoiceEncodingAlgorithm cast from -1 until they are assigned.
    /// </summary>
    class HeadTailEncodingFactor
    {
        internal Quaneno.Core.VoiceEncodingAlgorithm HeadEncodingFactor { get; set; } = (Quaneno.Core.VoiceEncodingAlgorithm)(-1);
        internal Quaneno.Core.VoiceEncodingAlgorithm TailEncodingFactor { get; set; } = (Quaneno.Core.VoiceEncodingAlgorithm)(-1);
    }
}
