using System;
using System.ComponentModel;

namespace Quaneno.Audio.Encode
{
    internal struct BaseIIRFilterConfigure
    {
        internal int IIRFilterType;
        internal int Frequency1;
        internal double Gain1;
        internal int Frequency2;
        internal double Gain2;
    }

    internal struct BaseSoundDecoderConfigure
    {
        internal int Version;
        internal int SubVersion;
        internal int Function;
        internal int SPKType;
        internal int InSampleRate;
        internal int OutSampleRate;
        internal int NREnable;
        internal int NRType;
        internal int NRReduction;
        internal int NSEnable;
        internal int NSAdjust;
        internal int OptEnable;
        internal int OptAdjust;
        internal int VolCtlEnable;
        internal int NormalizeEnable;
        internal int NormalizeRange;
        internal int Volume;
        internal int CompMode;
        internal int Compress;
        internal int CenterFreq;
        internal double OrigBass;
        internal double QBass;
        internal int StartFreq;
        internal int EndFreq;
        internal double TargetdB;
        internal double TargetAmplitude;
        internal int QBassEnable;
        internal int Algorithm;
    }

    /// <summary>
    /// Flags: Software is 1 and Hardware is 2, so both together make 3.
    /// </summary>
    [Flags]
    public enum QIOEncodeFormatType : byte
    {
        /// <summary>
        /// No QIO flag; Standard is the name the V5PX info reader gives it.
        /// </summary>
        NotUsed = 0,
        Standard = NotUsed,
        Software = 1,
        Hardware = Software << 1,
    }

    /// <summary>
    /// NONE is 0, so a default value means no signal.
    /// </summary>
    internal enum QIOSignalType : int
    {
        NONE, HIGH, LOW
    }

    /// <summary>
    /// Each description is the same as its member name, or that of the member an other name
    /// stands for.
    /// </summary>
    public enum FilterType : int
    {
        [DescriptionAttribute("LPF")]
        LPF,
        [DescriptionAttribute("HPF")]
        HPF,
        [DescriptionAttribute("BPF")]
        BPF,
        [DescriptionAttribute("EQ")]
        EQ,
        [DescriptionAttribute("APF")]
        APF,
        [DescriptionAttribute("Normal")]
        Normal,
        [DescriptionAttribute("Peaking")]
        Peaking,
        [DescriptionAttribute("Resonate")]
        Resonate,
        [DescriptionAttribute("Emp")]
        Emp,
        [DescriptionAttribute("TwoOrderLowPass")]
        TwoOrderLowPass,
        [DescriptionAttribute("Slope")]
        Slope,
        [DescriptionAttribute("Filter2")]
        Filter2,
        [DescriptionAttribute("Filter3")]
        Filter3,
        [DescriptionAttribute("Delete")]
        Delete,
        /// <summary>
        /// Other names the filter editor uses: low pass and band pass are LPF and BPF, and an
        /// empty step (None) is the all-pass filter, which leaves the signal as it is.
        /// </summary>
        [DescriptionAttribute("LPF")]
        LowPass = LPF,
        [DescriptionAttribute("BPF")]
        BandPass = BPF,
        [DescriptionAttribute("APF")]
        None = APF,
    }

    public enum NoiseReductionType : int
    {
        Type1, Type2, Type3, Type4,
        /// <summary>
        /// Reduction strengths picked by speaker size: small, large, or none (bypass).
        /// </summary>
        Small, Large, Bypass
    }

    /// <summary>
    /// Values are explicit and 11 is skipped, so never renumber them. ALL is 0, the default.
    /// </summary>
    public enum FunctionType : int
    {
        ALL = 0,
        RESAMPLE_ONLY = 1,
        FILTER_PROCESS = 2,
        FFT_SPECTRUM = 3,
        SPK_RESPONSE = 4,
        COMPRESSOR = 5,
        QBASS = 6,
        AMPLIFY = 7,
        QNOISE = 8,
        PRE_EMPHASIS = 9,
        AUTO_SPK_TUNING = 10,
        DC_REMOVE = 12,
        IIR_FILTER_PARAMETERS = 13,
        IIR_FILTER_SPECTRUM = 14,
        IIRFILTER_PC_SR = 15,
        BEAT_DETECTION = 16,
        ANIMAL_PITCH_DETECTION = 17,
    }

    public enum CompressType : int
    {
        Vocal, Elec_Guitar, Drums
    }

    /// <summary>
    /// Each value equals its bit width, e.g. Bit16 is 16, so a cast to int gives the number of
    /// bits.
    /// </summary>
    public enum SampleBitType : int
    {
        Bit4 = 4, Bit5 = 5, Bit8 = 8, Bit16 = 16,
        /// <summary>
        /// Other names the tools use: 4-bit and 5-bit ADPCM, and NX1 PCM, which is 16-bit.
        /// </summary>
        Bit4_ADPCM = Bit4, Bit5_5 = Bit5, NX1_PCM = Bit16,
        /// <summary>
        /// Sample kinds of their own: 16-bit data quantised to 4 bits, NX1 QA PCM and NX1 noise.
        /// </summary>
        Bit16_4 = 17, NX1_QA_PCM = 18, NX1_Noise = 19,
    }
}
