/*
 * Holds the settings objects for encoding audio to the NXP_4096 chip series, plus a small file
 * descriptor that encoders use to load their source. There are SPI ADPCM (VNX) settings with a
 * sample bit width, subband settings for file output and for SPI output, and CELP settings. Each
 * encoding configure fixes its TargetFileType as a constant override. The constructors that take a
 * factor ask VoiceEncodingFactorFactory whether that factor works for NXP_4096 with this target,
 * and throw if it does not. NXPFileConfig describes a source either by file path or by an
 * in-memory IRawAudioSource.
 */
using System;


using Quaneno.Util;
using Quaneno.Core;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;

namespace Quaneno.Audio.Encode
{
    public class NXPSPIEncodingConfigure : AbstractNXPSPIEncodingConfigure
    {
        #region Properties and Fileds
        /// <summary>
        /// Passed unchanged to the NXP encoder's VNX routine together with the factor; the default
        /// in the constructor is Bit4.
        /// </summary>
        public SmapleBitType SmapleBit { get; private set; }
        #endregion

        #region Construction
        public NXPSPIEncodingConfigure(string filePath, SmapleBitType smapleBit = SmapleBitType.Bit4,
            VoiceEncodingFactor factor = VoiceEncodingFactor.F16000)
            : base(filePath, factor)
        {
            // TargetFileType is read inside the constructor after the base constructor has run.
            // This works because the sealed override returns a constant and does not depend on any
            // field.
            var check = Factory.VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(Quaneno.Core.New.ChipSeries.NXP_4096, factor, this.TargetFileType, false);
            if (!check)
            {
                // A rejected factor aborts construction, so no instance of this type can exist
                // with a factor the check refused.
                throw new Exception("set factor not support this function.");
            }

            // Assigned only after the factor check passes.
            this.SmapleBit = smapleBit;
        }
        #endregion

        #region Methods
        internal sealed override TargetFileType TargetFileType
        {
            get { return Encode.TargetFileType.VNX; }
        }
        #endregion
    }

    /// <summary>
    /// Subband settings for file output; the split and noiseFilterEq arguments go to the base
    /// class, and the factor default is F24000.
    /// </summary>
    public class NXPSubbandEncodingConfigure : AbstractNXPEncodingConfigure
    {
        #region Construction
        public NXPSubbandEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.F24000,
            bool split = false, string noiseFilterEq = NoiseFilterEqType.DB30)
            : base(filePath, factor, split, noiseFilterEq)
        {
            // Same support check as the SPI ADPCM configure, but evaluated against the Subband
            // target type.
            var check = Factory.VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(Quaneno.Core.New.ChipSeries.NXP_4096, factor, this.TargetFileType, false);
            if (!check)
            {
                throw new Exception("set factor not support this function.");
            }
        }
        #endregion

        #region Methods
        internal sealed override TargetFileType TargetFileType
        {
            get { return Encode.TargetFileType.Subband; }
        }
        #endregion
    }

    public class NXPSPISubbandEncodingConfigure : AbstractNXPSPIEncodingConfigure
    {
        /// <summary>
        /// SPI subband settings take only a factor; there are no split or noise filter options.
        /// </summary>
        public NXPSPISubbandEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.F24000)
            : base(filePath, factor)
        {
            var check = Factory.VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(Quaneno.Core.New.ChipSeries.NXP_4096, factor, this.TargetFileType, false);
            if (!check)
            {
                throw new Exception("set factor not support this function.");
            }
        }
        internal sealed override TargetFileType TargetFileType
        {
            get { return Encode.TargetFileType.Subband; }
        }
    }

    public class NXPCelpEncodingConfigure : AbstractNXPEncodingConfigure
    {
        /// <summary>
        /// CELP passes VoiceEncodingFactor.NoneFactor to the base class and runs no factor support
        /// check, so this constructor never throws a factor error.
        /// </summary>
        public NXPCelpEncodingConfigure(string filePath, 
            bool split = false, string noiseFilterEq = NoiseFilterEqType.DB30)
            : base(filePath, VoiceEncodingFactor.NoneFactor, split, noiseFilterEq)
        {
        }

        internal sealed override TargetFileType TargetFileType
        {
            get { return Encode.TargetFileType.CELP; }
        }
    }

    public class NXPFileConfig : IFileConfig
    {
        /// <summary>
        /// Path-based source; isReadFormat asks the reader to load only the format and not the
        /// samples.
        /// </summary>
        public NXPFileConfig(string filePath, bool isReadFormat = false)
        {
            this.FilePath = filePath;
            this.IsReadFormat = isReadFormat;
            this.IsRawAudioSource = false;
        }

        public NXPFileConfig(Quaneno.Audio.Core.IRawAudioSource rawAudioSource)
        {
            // The raw-source constructor rejects null at once, so RawAudioSource is never null
            // when IsRawAudioSource is true.
            if (rawAudioSource == null)
            {
                throw new ArgumentNullException("rawAudioSource");
            }

            // For raw sources the path is left empty; readers must branch on IsRawAudioSource
            // rather than on FilePath.
            this.FilePath = string.Empty;
            this.RawAudioSource = rawAudioSource;
            // A raw source with null or zero-length SampleDatas can only supply format
            // information, so it is marked format-only. A source holding 1024 samples gets false.
            this.IsReadFormat = rawAudioSource.SampleDatas == null || rawAudioSource.SampleDatas.Length == 0;
            this.IsRawAudioSource = true;
        }

        /// <summary>
        /// wav nyw file path
        /// </summary>
        public string FilePath
        {
            get;
            private set;
        }

        /// <summary>
        /// If IsReadFormat is true, read just format info not sample datas.
        /// </summary>
        public bool IsReadFormat
        {
            get;
            private set;
        }

        /// <summary>
        /// IRawAudioSource
        /// </summary>
        public Quaneno.Audio.Core.IRawAudioSource RawAudioSource
        {
            get;
            private set;
        }
      

        /// <summary>
        /// Gets a value indicating whether gets the is raw audio source.
        /// </summary>
        public bool IsRawAudioSource
        {
            get;
            private set;
        }
    }
}
