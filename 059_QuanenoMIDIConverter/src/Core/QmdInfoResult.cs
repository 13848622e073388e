using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// What a packaged MIDI project holds: its songs and, for each chip family it supports, the
    /// conversion options; or the message of why it could not be read.
    /// </summary>
    public class QmdInfoResult
    {
        internal QmdInfoResult(ChipFamily mainChipFamily, List<MidiInfo> midiInformation, Dictionary<ChipFamily, IQmdFileConfig> supportChipFamilyInformation, bool isFullMidi)
        {
            this.MainChipFamily = mainChipFamily;
            this.MidiInformation = midiInformation;
            this.SupportChipFamilyInformation = supportChipFamilyInformation;
            this.IsFullMidi = isFullMidi;
        }

        internal QmdInfoResult(string message)
        {
            this.Message = message;
        }

        public ChipFamily MainChipFamily { get; }

        public List<MidiInfo> MidiInformation { get; } = new List<MidiInfo>();

        public Dictionary<ChipFamily, IQmdFileConfig> SupportChipFamilyInformation { get; } = new Dictionary<ChipFamily, IQmdFileConfig>();

        /// <summary>
        /// True when every supported family converts the whole song.
        /// </summary>
        public bool IsFullMidi { get; }

        /// <summary>
        /// Why the project could not be read; null when it was read.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// The options for the family, or null when the project does not support it.
        /// </summary>
        public IQmdFileConfig GetQmdFileConfig(ChipFamily chipFamily)
        {
            return this.SupportChipFamilyInformation.TryGetValue(chipFamily, out var config) ? config : null;
        }
    }
}
