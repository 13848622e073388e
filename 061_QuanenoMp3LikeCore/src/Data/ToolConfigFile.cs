/*
 * Tool-wide settings with defaults: sample rates and bandwidths for each quality level, identity
 * and contact text, clock, voltage and speaker choices, and a map from chip family to project
 * path. FileVersion and ProductName are get-only, so they keep their initial values. All other
 * members can be overwritten, including the whole path map.
 */
using System;
using System.Collections.Generic;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;

namespace Quaneno.Mp3Like.Core.Data
{
    [Serializable]
    public class ToolConfigFile
    {
        public ToolConfigFile()
        {
            // Puts "Default" into the map for each family that ChipUtils reports. Dictionary.Add
            // throws if that list repeats a family. Field initializers run before this body, so
            // the map already exists here.
            foreach (var item in new ChipUtils().GetSupportNyChipFamilies())
            {
                ProjectFilePath.Add(item, "Default");
            }
        }
        public float FileVersion { get; } = 1.0f;
        public string ProductName { get; } = "MP3-Like";
        public string Id { get; set; } = "Quaneno";
        public string Password { get; set; } = "Quaneno";
        /// <summary>
        /// The high, middle and low rates step down 15000, 12000, 10000, in the same order as the
        /// bandwidths 12, 8, 6 below.
        /// </summary>
        public int HighSampleRate { get; set; } = 15_000;
        public int MiddleSampleRate { get; set; } = 12_000;
        public int LowSampleRate { get; set; } = 10_000;
        public double HighBandwidth { get; set; } = 12.0;
        public double MiddleBandwidth { get; set; } = 8.0;
        public double LowBandwidth { get; set; } = 6.0;
        public string ToolName { get; set; } = "MP3-Like";
        public string Company { get; set; } = "Quaneno Technology Co., Ltd.";
        public string Mail { get; set; } = "fae@quaneno.example";
        public string Web { get; set; } = "http://www.quaneno.example";
        public bool IsQBassEnabled { get; set; }
        public bool IsTryMeEnable { get; set; } = true;
        /// <summary>
        /// Replacing this map through its setter discards the entries the constructor filled in.
        /// </summary>
        public Dictionary<NyChipFamily, string> ProjectFilePath { get; set; } =
            new Dictionary<NyChipFamily, string>();
        public HighClockFrequencyType HighClockFrequency { get; set; } =
            HighClockFrequencyType.MHz16;
        public string Title { get; set; }
        public string ProductVersion { get; set; }
        public SpeakerType Speaker { get; set; }
        public LvrTypes Lvr { get; set; } =
            LvrTypes.Lvr20;
        public SpiVoiceSentenceType SpiVoiceSentence { get; set; } = SpiVoiceSentenceType.Customized;
    }
}
