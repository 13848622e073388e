/*
 * Shared model of an SPI image for every chip series. The base class receives an "SPI" BinFileInfo
 * for the chosen series, and this class holds the sentence tables, the lists for each kind of
 * user-defined section, and the optional XIP blob with its padding. The collections start empty
 * and can be replaced only from inside the assembly, while XIPData and XIPDataPadding can be set
 * from outside. Subclasses choose the chip series and use DefaultValue for the version in their
 * parameterless constructors.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Bin.Core
{
    using System.Reflection;

    public class SPIBaseBinFile : BaseBinFile, ISPIBinFIle
    {
        public SPIBinFileInfo                          SPIBinFIleInfo { get; internal set; } = new SPIBinFileInfo();

        /// <summary>
        /// Starts with a single OKY1 entry holding an empty step list, so that table exists before
        /// any step is added.
        /// </summary>
        public Dictionary<StepTableType, List<IStep>> Sentences{ get; internal set; } = new Dictionary<StepTableType, List<IStep>>()
                                                                                        {
                                                                                            {
                                                                                                StepTableType.OKY1, new List<IStep>()
                                                                                                {
                                                                                                }
                                                                                            }
                                                                                        };

        public List<SpiVoiceSection>                                                  VoiceSections { get; internal set; } = new List<SpiVoiceSection>();

        public List<SpiMidiSection>                                                   MidiSections { get; internal set; } = new List<SpiMidiSection>();

        public List<SpiActionSection>                                                 ActionSections { get; internal set; } = new List<SpiActionSection>();

        public List<SpiUserDefinedSection>                                            UserDefinedSections { get; internal set; } = new List<SpiUserDefinedSection>();

        public List<SpiCyberonVoiceRecognitionSection> CyberonVoiceRecognitionSections { get; internal set; } = new List<SpiCyberonVoiceRecognitionSection>();

        public List<SpiRecordSection>                                                 RecordSections { get; internal set; } = new List<SpiRecordSection>();

        public List<SpiLEDStripSection>                                               LEDStripSections { get; internal set; } = new List<SpiLEDStripSection>();

        public List<SpiVoiceTagSection> VoiceTagSections { get; internal set; } = new List<SpiVoiceTagSection>();

        public List<SpiReservedSection>                                               ReservedSections { get; internal set; } = new List<SpiReservedSection>();

        public SPIBaseBinFile(ChipSeries chipSeries, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(new BinFileInfo(@"SPI", string.Empty, chipSeries, string.Empty), product, version)
        {
        }

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public byte[]                   XIPData { get; set; }

        public uint                     XIPDataPadding { get; set; }

        /// <summary>
        /// Version used by the parameterless constructors of the chip-specific subclasses to build
        /// their file version.
        /// </summary>
        protected static Version        DefaultValue = new Version(1, 50, 180227, 0);
    }
}
