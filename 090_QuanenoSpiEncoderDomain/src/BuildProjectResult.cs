/*
 * Holds what DomainApi_MP3Like reports back from a build, an optimize run or project generation: a
 * success flag, an OverRomSize flag, used and maximum ROM size, and per-section voice details
 * keyed by string. Both classes are Serializable, so instances can be copied across the
 * application-domain boundary those calls go through.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Domain
{

    [Serializable]
    public class BuildProjectResult
    {
        public bool Success { get; internal set; }
        public bool OverRomSize { get; internal set; }

        /// <summary>
        /// 已使用 ROM SIZE
        /// </summary>
        public long UsedRomSize { get; internal set; }

        /// <summary>
        /// 最大 ROM SIZE
        /// </summary>
        public long MaxRomSize { get; internal set; }

        public Dictionary<string, VoiceSectionInformation> VoiceSectionInformation { get; internal set; } = new Dictionary<string, VoiceSectionInformation>();
    }

    [Serializable]
    public class VoiceSectionInformation
    {
        /// <summary>
        /// Any caller can set FilePath and Bandwidth, but only this assembly reads them. RomSize is
        /// the reverse.
        /// </summary>
        public string FilePath { internal get; set; } = string.Empty;
        public VoiceEncodingFactor Factor { get; set; } = VoiceEncodingFactor.f_6;
        public VoiceEncodingBandwidth Bandwidth { internal get; set; } = VoiceEncodingBandwidth.b4000;

        public long RomSize { get; internal set; } = 0;
    }
}
