/*
 * Reports the outcome of a project build; the setters are internal, so only this assembly fills in
 * the figures.
 */
using Quaneno.SpiEncoder.Core.Factory;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core
{
    public class BuildProjectResult
    {
        public bool Success { get; internal set; }

        public bool OverRomSize { get; internal set; }

        public string Checksum { get; internal set; }

        public long UsedRomSize { get; internal set; }

        public long MaxRomSize { get; internal set; }

        /// <summary>
        /// Gives an empty result for a project: nothing used, the maximum taken from the project's
        /// SPI flash size setting, and Checksum set to the literal format string rather than a
        /// formatted number.
        /// </summary>
        public static BuildProjectResult DefaultValue(SpiEncoderProject project)
            => new BuildProjectResult()
            {
                Checksum = "{0:000000}",
                UsedRomSize = 0,
                MaxRomSize = ProjectFactory.GetSpiFlashSize(project.Info.SPIFlashSize.Value, long.MaxValue),
                ResourcesInformation = new Dictionary<string, long>()
            };

        public Dictionary<string, long> ResourcesInformation { get; internal set; } = new Dictionary<string, long>();

        public List<string> WarningMessage { get; internal set; } = new List<string>();

        public Dictionary<string, VoiceSectionInformation> VoiceSectionInformation { get; internal set; } = new Dictionary<string, VoiceSectionInformation>();
    }
}
