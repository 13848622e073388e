/*
 * Supplies the IxbeZo-specific pieces that AbstractMidiConverter asks for through its overrides:
 * the result exporter, the project writer, the event converter, a MIDI info provider per stream,
 * and the vibrato and encoding settings per subpatch. The event converter comes from two settings
 * on the config, IsFullMidi and MidiFormatVersion, so both must be set before conversion starts.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using SubPatch = Quaneno.Audio.Idb3.SubPatch;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Converter for the IxbeZo chip. It picks the event converter, writer and exporter for this
    /// family.
    /// </summary>
    internal class IxbeZoMidiConverter : AbstractMidiConverter<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider>
    {

        #region Methods

        protected override AbstractMXXFileConverterResultExporter<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider> GetMXXFileConverterResultExporter(AbstractMidiConvertFullResult<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider> midiConvertFullResult)
        {
            // The exporter is built over the full conversion result it is handed.
            return new M5DXFileConverterResultExporter(midiConvertFullResult);
        }

        protected override IMIDIProjectWriter<IxbeZoQMidiConfig> GetProjectWriter()
        {
            return new IxbeZoDefineMIDIProjectWriter();
        }

        /// <summary>
        /// The choice of converter depends only on the config; midiFiles and
        /// instrumentDatabaseFormat are passed through unchanged.
        /// </summary>
        protected override AbstractConvertMidiEventData<IxbeZoQMidiConfig> GetConverter(
            IEnumerable<IxbeZoMidiInfoProvider> midiFiles,
            InstrumentDatabaseFileFormat instrumentDatabaseFormat, IxbeZoQMidiConfig config)
        {
            // Tone-only conversion uses one converter for every format version.
            if (!config.IsFullMidi)
            {
                return new IxbeZoToneConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
            }
            else
            {
                // Full MIDI picks the converter by format version, V1 or V2.
                switch (config.MidiFormatVersion)
                {
                    case MidiFormatVersion.V1:
                        return new IxbeZoConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
                    case MidiFormatVersion.V2:
                        return new IxbeZoV2ConvertMidiEventData(midiFiles, instrumentDatabaseFormat, config);
                }
            }
            // Reached only for full MIDI with a version other than V1 or V2, and the caller then
            // receives null.
            return null;
        }

        /// <summary>
        /// The config is typed as AbstractQMidiConfig, so only base-class settings can reach the
        /// provider here.
        /// </summary>
        protected internal override IxbeZoMidiInfoProvider GetMidiInfoProvider(MemoryStream stream, string fileName, AbstractQMidiConfig config)
        {
            return new IxbeZoMidiInfoProvider(stream, fileName, config.MIDIChannel, config.MidiFormatVersion);
        }

        protected override Audio.Idb3.VibratoConfig GetVibratoConfig(SubPatch subPatch)
        {
            // IxbeZo uses a default vibrato config and ignores the subpatch.
            return new VibratoConfig();
        }

        /// <summary>
        /// Only the IxbeZoEncodingFactor part of encodingFactor is read. Head and tail each make
        /// their own null check, and when present each value is mapped through
        /// ConvertEncodingFactor.
        /// </summary>
        protected override HeadTailEncodingFactor GetEncodingFactor(Audio.Idb3.EncodingFactor encodingFactor)
        {
            // Without IxbeZo factors, both head and tail fall back to uLAW.
            return new HeadTailEncodingFactor
            {
                HeadEncodingFactor = encodingFactor.IxbeZoEncodingFactor == null
                    ? VoiceEncodingAlgorithm.uLAW
                    : ConvertEncodingFactor(encodingFactor.IxbeZoEncodingFactor.HeadEncodingFactor),
                TailEncodingFactor = encodingFactor.IxbeZoEncodingFactor == null
                    ? VoiceEncodingAlgorithm.uLAW
                    : ConvertEncodingFactor(encodingFactor.IxbeZoEncodingFactor.TailEncodingFactor)
            };
        }
        #endregion
    }


}
