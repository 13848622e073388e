/*
 * Builds the sound-processing settings block for the decoder. SoundConfigure owns one
 * BaseSoundDecoderConfigure and hands itself to each sub-configuration object. The speaker,
 * resample and compress objects read and write that block's fields through the
 * AbstractSoundConfigure back-reference, so they all edit the same underlying data. Write
 * serializes the block behind a four-byte length, and Size and FilterSize report the matching byte
 * counts. Cancellation uses a source linked to the token given to the constructor.
 */
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Quaneno.Audio.Encode
{
    public class SoundConfigure
    {
        #region Internal
        internal BaseSoundDecoderConfigure Configure;
        internal List<FilterConfigure> FilterConfigures = new List<FilterConfigure>();
        private CancellationTokenSource CancellationTokenSource { get; }

        /// <summary>
        /// Maps the algorithm enum to the byte code stored in the block, with EM as 0 and PSR as 1.
        /// An enum with no entry maps to 0, and an int with no entry maps back to EM, so unknown
        /// values in either direction end up as EM.
        /// </summary>
        private static class VoiceEncodingAlgorithmConverter
        {
            private static readonly Dictionary<VoiceEncodingAlgorithm, byte> COLLECTION = new Dictionary<VoiceEncodingAlgorithm, byte>()
            {
                { VoiceEncodingAlgorithm.EM, 0 },
                { VoiceEncodingAlgorithm.PSR, 1 }
            };
            public static int Convert(VoiceEncodingAlgorithm algorithm)
            {
                if(!COLLECTION.ContainsKey(algorithm))
                {
                    return 0;
                }
                return COLLECTION[algorithm];
            }

            public static VoiceEncodingAlgorithm Convert(int value)
            {
                foreach(var Item in COLLECTION)
                {
                    if(Item.Value == value)
                    {
                        return Item.Key;
                    }
                }
                return VoiceEncodingAlgorithm.EM;
            }
        }
        #endregion
        public CancellationToken Token => CancellationTokenSource.Token;
        public void Cancel() => CancellationTokenSource.Cancel();

        /// <summary>
        /// Adds the serialized length of every filter block to a fixed 8 bytes, so with no filters
        /// the result is 8.
        /// </summary>
        internal int FilterSize => FilterConfigures.Sum(item => item.Configure.ToByteArray().Length) + 8;
        /// <summary>
        /// The serialized block length plus the four-byte length prefix that Write puts in front of
        /// it.
        /// </summary>
        internal int Size => Configure.ToByteArray().Length + 4;

        /// <summary>
        /// Configure must be created before the sub-configurations, because their constructors
        /// write defaults into it through this instance. The speaker sets SPKType, resample sets
        /// OutSampleRate to 8000, and compress sets its mode and level. Creating it later would
        /// cause a NullReferenceException.
        /// </summary>
        public SoundConfigure(CancellationToken cancellationToken = default)
        {
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            Configure = new BaseSoundDecoderConfigure();
            SampleRate = 1;
            Version = 3;
            SubVersion = 0;
            Function = FunctionType.ALL;
            Algorithm = VoiceEncodingAlgorithm.EM;
            Speaker = new SpeakerTypeConfigure(this);
            ReSample = new ResampleConfigure(this);
            Noise = new NoiseConfigure(this);
            Optimize = new OptimizeConfigure(this);
            VolumeControl = new VolumeControlConfigure(this);
            Compress = new CompressConfigure(this);
            QBass = new QBASSConfigure(this);
        }

        /// <summary>
        /// Applies the given values on top of the defaults set by the token constructor. optimizer
        /// goes to Optimize.Volume and volume goes to VolumeControl.Volume.
        /// </summary>
        public SoundConfigure(SPKType spkType, int reSampleRate, NoiseReductionType reductionType, int nReduciton, int nSuppression, int optimizer, int volume, bool normalize, int normalizeValue, CancellationToken cancellationToken = default) : this(cancellationToken)
        {
            SampleRate = 1;
            Speaker.SpeakerType = spkType;
            ReSample.SampleRate = reSampleRate;
            Noise.ReductionType = reductionType;
            Noise.Reduction = nReduciton;
            Noise.Suspression = nSuppression;
            Optimize.Volume = optimizer;
            VolumeControl.Volume = volume;
            VolumeControl.Normalize = normalize;
            VolumeControl.NormalizeValue = normalizeValue;
        }

        internal SoundConfigure(CancellationToken cancellationToken = default, params FilterConfigure[] configures) : this(cancellationToken)
        {
            FilterConfigures.AddRange(configures);
        }

        /// <summary>
        /// Writes an int 0 as a placeholder, then the block bytes, then seeks back to 0 and
        /// overwrites the placeholder with the stream position, which is the total length including
        /// the prefix: a 60-byte block gives 64. The length is an absolute position, so the stream
        /// must be seekable and should start at 0. Disposing the BinaryWriter also closes the
        /// stream.
        /// </summary>
        public void Write(Stream stream)
        {
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(0x00);
                writer.Write(Configure.ToByteArray());
                var bufferSize = (int)writer.BaseStream.Position;
                writer.BaseStream.Position = 0;
                writer.Write(bufferSize);
            }
        }

        public SpeakerTypeConfigure Speaker { get; }
        public ResampleConfigure ReSample { get; }
        public NoiseConfigure Noise { get; }
        public OptimizeConfigure Optimize { get; }
        public VolumeControlConfigure VolumeControl { get; }
        public CompressConfigure Compress { get; }

        public QBASSConfigure QBass { get; }

        public FunctionType Function
        {
            get => (FunctionType)Configure.Function;
            set => Configure.Function = (int)value;
        }

        public int Version
        {
            get => Configure.Version;
            set => Configure.Version = value;
        }

        public int SubVersion
        {
            get => Configure.SubVersion;
            set => Configure.SubVersion = value;
        }

        public int SampleRate
        {
            get => Configure.InSampleRate;
            set => Configure.InSampleRate = value;
        }

        /// <summary>
        /// Converts between decibels and the stored linear TargetAmplitude using 20·log10, rounding
        /// to four decimals in each direction, so a round trip can shift the last digit: setting 6
        /// dB stores 1.9953, which reads back as 6.0002. An amplitude of 0 reads as negative
        /// infinity.
        /// </summary>
        internal double EqualizerdB
        {
            get => Math.Round(Math.Log10(Configure.TargetAmplitude) * 20d, 4, MidpointRounding.AwayFromZero);
            set => Configure.TargetAmplitude = Math.Round(Math.Pow(10d, value / 20d), 4, MidpointRounding.AwayFromZero);
        }

        public VoiceEncodingAlgorithm Algorithm
        {
            get => VoiceEncodingAlgorithmConverter.Convert(Configure.Algorithm);
            set => Configure.Algorithm = VoiceEncodingAlgorithmConverter.Convert(value);
        }
    }

    public class SpeakerTypeConfigure : AbstractSoundConfigure
    {
        private readonly string[] describes = new string[] {
            "40~75mm,\r\n0.5W,\r\nBig Fe Magnet,\r\nMetal Frame,\r\nPaper diaphragm",
            "29~50mm,\r\n0.25W,\r\nBig Fe Magnet,\r\nPlastic Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.5W,\r\nLg Co Magnet,\r\nMetal Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.5W,\r\nLg Co Magnet,\r\nPlastic Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.25W,\r\nLg Co Magnet,\r\nMetal Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.25W,\r\nLg Co Magnet,\r\nPlastic Frame,\r\nMylar diaphragm",
            "21~29mm,\r\n0.25W,\r\nSm Fe Magnet,\r\nPlastic Frame,\r\nMylar diaphragm",
            "15~21mm,\r\n0.25W,\r\nSm Co Magnet,\r\nMetal Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.25W,\r\nLg Co Magnet,\r\nPlastic Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.25W,\r\nLg Co Magnet,\r\nPlastic Frame,\r\nMylar diaphragm"
        };
        private readonly string[] describes_Chinese = new string[] {
            "40~75mm,\r\n0.5W,\r\n大外磁,\r\n鐵殼,\r\n紙盆音膜",
            "29~50mm,\r\n0.25W,\r\n大外磁,\r\n塑膠殼,\r\n聚酯薄膜音膜",
            "30~40mm,\r\n0.5W,\r\n大內磁,\r\n鐵殼,\r\n聚酯薄膜音膜",
            "30~40mm,\r\n0.5W,\r\n大內磁,\r\n塑膠殼,\r\n聚酯薄膜音膜",
            "30~40mm,\r\n0.25W,\r\n大內磁,\r\n鐵殼,\r\n聚酯薄膜音膜",
            "30~40mm,\r\n0.25W,\r\n大內磁,\r\n塑膠殼,\r\n聚酯薄膜音膜",
            "21~29mm,\r\n0.25W,\r\n小外磁,\r\n塑膠殼,\r\n聚酯薄膜音膜",
            "15~21mm,\r\n0.25W,\r\n小內磁,\r\n鐵殼,\r\n聚酯薄膜音膜",
            "30~40mm,\r\n0.25W,\r\nLg Co Magnet,\r\nPlastic Frame,\r\nMylar diaphragm",
            "30~40mm,\r\n0.25W,\r\nLg Co Magnet,\r\nPlastic Frame,\r\nMylar diaphragm"
        };

        internal SpeakerTypeConfigure(SoundConfigure config) : base(config)
        {
            SpeakerType = SPKType.Type1;
            Enabled = false;
        }

        /// <summary>
        /// Enabled is kept only on this object and is not part of the serialized block.
        /// </summary>
        public bool Enabled { get; set; }

        public SPKType SpeakerType
        {
            get => (SPKType)SoundConfig.Configure.SPKType;
            set => SoundConfig.Configure.SPKType = (int)value;
        }
        /// <summary>
        /// Both description tables have ten entries indexed by the int value of SpeakerType, so a
        /// type outside 0 to 9 throws IndexOutOfRangeException from either Describe property.
        /// </summary>
        public string Describe_Chinese => describes_Chinese[(int)SpeakerType];
        public string Describe_English => describes[(int)SpeakerType];
    }

    public class ResampleConfigure : AbstractSoundConfigure
    {
        internal ResampleConfigure(SoundConfigure config) : base(config)
        {
            SampleRate = 8000;
            Enabled = false;
        }

        /// <summary>
        /// Like the speaker flag, this Enabled lives only here and does not change OutSampleRate or
        /// the serialized block.
        /// </summary>
        public bool Enabled { get; set; }

        public int SampleRate
        {
            get => SoundConfig.Configure.OutSampleRate;
            set => SoundConfig.Configure.OutSampleRate = value;
        }
    }

    public class CompressConfigure : AbstractSoundConfigure
    {
        internal CompressConfigure(SoundConfigure config) : base(config)
        {
            Mode = CompressType.Vocal;
            Compress = 0;
        }
        public int Compress
        {
            get => SoundConfig.Configure.Compress;
            set => SoundConfig.Configure.Compress = value;
        }

        /// <summary>
        /// Stored one higher than the enum value, so enum value 0 is written as CompMode 1, and a
        /// stored 0 reads back as -1 cast to CompressType.
        /// </summary>
        public CompressType Mode
        {
            get => (CompressType)(SoundConfig.Configure.CompMode - 1);
            set => SoundConfig.Configure.CompMode = (int)value + 1;
        }
    }

    /// <summary>
    /// Gives each sub-configuration the SoundConfigure that owns it, so its properties can write
    /// into the shared decoder block.
    /// </summary>
    public abstract class AbstractSoundConfigure
    {
        protected SoundConfigure SoundConfig { get; }
        protected AbstractSoundConfigure(SoundConfigure soundConfig)
        {
            SoundConfig = soundConfig;
        }
    }
}
