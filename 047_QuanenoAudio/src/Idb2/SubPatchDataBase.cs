/*
 * Plain settings container for one sub-patch, covering pitch limits, encoding modes, amplitude
 * nodes, source info, loop range, ROM sizes and synthesis settings. It has no behaviour of its
 * own. The node lists and the ADSR and vibrato objects start as fresh instances, while LoopRange
 * and SourceFileInfo start null until a caller assigns them.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb3;
using Quaneno.Core;

// ReSharper disable once CheckNamespace
namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// Note: 這個 SubPatch 現在不只運用在 Idb2 一代，2017/1 加入兼容 Idb3 包裝格式，因此 SubPatch 的資料交換設置在這個 class 里。
    /// </summary>
    public class SubPatchDataBase
    {
        /// <summary>
        /// Name is the only value the constructor requires; every other property keeps its
        /// initializer default until set.
        /// </summary>
        public SubPatchDataBase(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        /// <summary>
        /// Despite its name, this property holds an Idb3File instance rather than a path string.
        /// </summary>
        public Idb3File Idb2FilePath { get; set; }
        public int BasePitch { get; set; }

        public int MinPitch { get; set; }

        public int MaxPitch { get; set; }

        public VoiceEncodingAlgorithm HeadAudioSourceEncodeMode { get; set; } = VoiceEncodingAlgorithm.None;

        public VoiceEncodingAlgorithm TailAudioSourceEncodeMode { get; set; } = VoiceEncodingAlgorithm.None;

        public List<AmplitudeNode> SourceNodes { get; set; } = new List<AmplitudeNode>();

        public List<AmplitudeNode> SynthesizeNodes { get; set; } = new List<AmplitudeNode>();

        public Idb3.SourceFile SourceFileInfo { get; set; }

        public SourceWaveMode UsedWaveMode { get; set; }

        public Range LoopRange { get; set; } = null;

        /// <summary>
        /// The three ROM size fields count bytes and stay 0 until a caller fills them in.
        /// </summary>
        public int HeadWaveRomSizeByte { get; set; } = 0;
        public int TailWaveRomSizeByte { get; set; } = 0;
        public int EnvlopeRomSizeinByte { get; set; } = 0;

        public AdsrSynthesize ADSR { get; set; } = new AdsrSynthesize();

        public VibratoConfig Vibrato { get; set; } = new VibratoConfig();

        public string EnvFileName { get; set; } = string.Empty;
    }
}
