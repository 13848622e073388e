/*
 * Gathers a build's source data, mapping each kind of section data to the bytes built for it.
 */
namespace Quaneno.Bin.UpdateableResource.Build.Data
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.UpdateableResource.Data.Section;
    using System;
    using System.Collections.Generic;

    public class BuildResultDataNx1EF
    {
        #region Property

        public Dictionary<AudioData, List<byte>> AudioData { get; set; }

        public Dictionary<ActionData, List<byte>> ActionData { get; set; }

        /// <summary>
        /// Pairs each CvrData entry's bytes with an info object, while the other maps hold plain
        /// byte lists.
        /// </summary>
        public Dictionary<CvrData, Tuple<List<byte>, QuanenoRiffCyberonVoiceRecognitionInfo>> CvrData { get; set; }

        public Dictionary<UserDefinedData, List<byte>> UserDefinedData { get; set; }

        public Dictionary<LedStripData, List<byte>> LedStripData { get; set; }

        /// <summary>
        /// Holds a single QmdData and its bytes rather than a map.
        /// </summary>
        public Tuple<QmdData, List<byte>> IdbData { get; set; }

        public Dictionary<MidiData, List<byte>> MidiData { get; set; }

        public Dictionary<VoiceTagData, List<byte>> VoiceTagData { get; set; }

        public Dictionary<RecordData, List<byte>> RecordData { get; set; }

        /// <summary>
        /// Maps an integer key to its own map of default section data and bytes, so a lookup takes
        /// two levels.
        /// </summary>
        public Dictionary<int, Dictionary<SectionDefaultData, List<byte>>> QCodeReservedData { get; set; }

        #endregion Property
    }
}
