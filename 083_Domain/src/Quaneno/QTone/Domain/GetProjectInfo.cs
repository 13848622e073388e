/*
 * Defines the build result and per-section voice data exchanged with the domain API. Both types
 * are marked serializable, so they can be passed by value between application domains.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QTone.Domain
{
    [Serializable]
    public class BuildProjectResult
    {
        /// <summary>
        /// Setters are internal, so only this assembly fills in a result.
        /// </summary>
        public bool Success { get; internal set; }

        public bool OverRomSize { get; internal set; }

        public int UsedRomSize { get; internal set; }

        public int MaxRomSize { get; internal set; }

        /// <summary>
        /// Starts as an empty dictionary rather than null.
        /// </summary>
        public Dictionary<string, VoiceSectionInformation> VoiceSectionInformation { get; internal set; }
            = new Dictionary<string, VoiceSectionInformation>();
    }

    [Serializable]
    public class VoiceSectionInformation
    {
        public VoiceSectionInformation()
        {
        }

        /// <summary>
        /// IMPORTANT
        /// 
        /// v1.73 below: 録音したファイルのパスを渡します
        /// FilePath -- only Set is allowed.
        /// 
        /// v1.74 above: 最適化済みの録音ファイルのパスが必要です。
        /// FilePath -- only Get is used.
        /// </summary>
        public string FilePath { internal get; set; } = string.Empty;

        public Quaneno.Core.VoiceEncodingFactor Factor { get; set; } = Quaneno.Core.VoiceEncodingFactor.Wave;

        public int PlaySpeed { get; set; } = 0;

        public long RomSize { get; internal set; }

    }

}
