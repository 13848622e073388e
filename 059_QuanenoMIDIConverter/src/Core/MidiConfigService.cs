/*
 * Writes midiConfigFile.xml, which describes the target chip and the MIDI build options, through
 * an output stream provider. GenerateMidiConfigData is the public entry and forwards its
 * arguments, with their defaults, to the XML writer. The file version is 1 unless an NX1 chip with
 * a nonzero system clock falls below a clock limit tied to its DAC or SPI write FIFO depth. The
 * FIFO depths are written only when a mask ROM is given.
 */
namespace Quaneno.MIDIConverter.Core
{
    using System.Xml.Linq;
    using Quaneno.Core;

    /// <summary>
    /// Midi ConfigService
    /// </summary>
    public static class MidiConfigService
    {
        public static void GenerateMidiConfigData(IOutputStreamProvider outputStreamProvider, IMaskRom maskRom, int systemClock = 0, bool codeSizeOptimization = false, bool pitchBendFixedFactor = true, bool ny5Compatible = false, SpiAccessMode spiAccessMode = SpiAccessMode.Common, MidiFormatVersion midiFormat = MidiFormatVersion.V2)
        {
            GenerateMidiConfigXml(outputStreamProvider, maskRom, systemClock, codeSizeOptimization, pitchBendFixedFactor, ny5Compatible, spiAccessMode, midiFormat);
        }

        private static void GenerateMidiConfigXml(IOutputStreamProvider outputStreamProvider, IMaskRom maskRom, int systemClock, bool codeSizeOptimization, bool pitchBendFixedFactor, bool ny5Compatible, SpiAccessMode spiAccessMode, MidiFormatVersion midiFormat)
        {
            int version = 1;
            // Without a mask ROM the family stays the cast value 0xFF, and neither FIFO element is
            // written.
            ChipFamily chipFamily = (ChipFamily)0xFF;
            if (maskRom != null)
            {
                chipFamily = maskRom.Family;

                if (chipFamily == ChipFamily.NX1 && systemClock != 0)
                {
                    var dacFifo = GetDacFifoCount(maskRom);
                    var spiFifo = GetSpiFifoCount(maskRom);
                    // A FIFO depth of 1 on either side selects the 40,000,000 limit, and a depth
                    // of 4 the 48,000,000 limit. For example, a 1-level DAC FIFO with a clock of
                    // 32,000,000 gives version 2, while 40,000,000 keeps version 1.
                    bool sr31125Hz = dacFifo == 1 || spiFifo == 1;
                    bool sr10876Hz = dacFifo == 4 || spiFifo == 4;
                    if ((sr31125Hz && systemClock < 40000000) || (sr10876Hz && systemClock < 48000000))
                        version = 2;
                }
            }

            // The file name is fixed, so repeated calls to the same provider write to the same
            // name.
            using (var file = outputStreamProvider.Open("midiConfigFile.xml"))
            {
                var midiConfig = new XElement("MidiConfigFile");
                midiConfig.SetAttributeValue("Version", version);
                midiConfig.Add(new XElement("ChipFamily") { Value = chipFamily.ToString() });
                midiConfig.Add(new XElement("SystemClock") { Value = systemClock.ToString() });
                midiConfig.Add(new XElement("CodeSizeOptimization") { Value = codeSizeOptimization.ToString() });
                midiConfig.Add(new XElement("PitchBendFixedFactor") { Value = pitchBendFixedFactor.ToString() });
                midiConfig.Add(new XElement("NY5Compatible") { Value = ny5Compatible.ToString() });
                midiConfig.Add(new XElement("SpiAccessMode") { Value = spiAccessMode.ToString() });
                if (maskRom != null)
                {
                    var dacFifo = GetDacFifoCount(maskRom);
                    midiConfig.Add(new XElement("DacFIFOCount") { Value = dacFifo.ToString() });
                    var spiFifo = GetSpiFifoCount(maskRom);
                    midiConfig.Add(new XElement("SpiFIFOCount") { Value = spiFifo.ToString() });
                }

                midiConfig.Add(new XElement("NY7FormatVersion") { Value = midiFormat.ToString() });

                // Elements appear in the order they were added, and booleans are written as True
                // or False.
                new XDocument(new[] { midiConfig }).Save(file);
            }
        }

        internal static int GetDacFifoCount(IMaskRom maskRom)
        {
            int dacFifo = 0;
            // When the ROM supports both levels, the 4-level check runs last and wins; when it
            // supports neither, the count is 0.
            if (maskRom.Supports(HardwareFunction.NX1_DACWRITE_FIFO_1LEVEL))
                dacFifo = 1;
            if (maskRom.Supports(HardwareFunction.NX1_DACWRITE_FIFO_4LEVEL))
                dacFifo = 4;
            return dacFifo;
        }

        internal static int GetSpiFifoCount(IMaskRom maskRom)
        {
            int spiFifo = 0;
            // This uses the same precedence as the DAC count: 4 over 1, otherwise 0.
            if (maskRom.Supports(HardwareFunction.NX1_SPI_WRITE_FIFO_1LEVEL))
                spiFifo = 1;
            if (maskRom.Supports(HardwareFunction.NX1_SPI_WRITE_FIFO_4LEVEL))
                spiFifo = 4;
            return spiFifo;
        }

        /// <summary>
        /// Holds the config file's element and attribute names. They match the literals written by
        /// GenerateMidiConfigXml, so renaming one means changing both.
        /// </summary>
        internal class MidiConfigFileXmlNode
        {
            internal const string XDocument = "MidiConfigFile";
            internal const string Version = "Version";
            internal const string ChipFamily = "ChipFamily";
            internal const string SystemClock = "SystemClock";
            internal const string CodeSizeOptimization = "CodeSizeOptimization";
            internal const string PitchBendFixedFactor = "PitchBendFixedFactor";
            internal const string NY5Compatible = "NY5Compatible";
            internal const string SpiAccessMode = "SpiAccessMode";
            internal const string DacFIFOCount = "DacFIFOCount";
            internal const string SpiFIFOCount = "SpiFIFOCount";
            internal const string NY7FormatVersion = "NY7FormatVersion";
        }
    }
}
