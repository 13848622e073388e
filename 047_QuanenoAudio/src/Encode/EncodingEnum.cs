/*
 * Enumerations for encoding: result codes with their message texts, the tokens those texts use,
 * target kinds, and the NY3 option, QIO and encode types. Each EncodingResultCode carries a
 * DescriptionAttribute whose text holds upper-case tokens such as FILE_NAME and SAMPLE_COUNT where
 * values belong. The alias members at the end reuse the value of an earlier code, so comparing
 * values cannot tell an alias from the code it names.
 */
using System.ComponentModel;

namespace Quaneno.Audio.Encode
{
    public enum EncodingResultCode
    {
        /// <summary>
        /// Values count up from OK = 0 with no explicit numbers, so a member inserted mid-list
        /// renumbers every later code. The aliases point by name and follow along: CANCEL_ENCODING
        /// is 20, and so is Cancel.
        /// </summary>
        [DescriptionAttribute("OK")]
        OK = 0,
        [DescriptionAttribute("Cannot open \"FILE_NAME\"!")]
        CANNOT_OPEN_FILE,
        [DescriptionAttribute("\"FILE_NAME\" file type error!")]
        FILE_TYPE_ERR,
        [DescriptionAttribute("Unknown \"FILE_NAME\" type!")]
        UNKNOWN_FILE_TYPE,
        [DescriptionAttribute("\"FILE_NAME\" is not a mono voice file.")]
        NOT_MONO,
        [DescriptionAttribute("\"FILE_NAME\" is not a 16-bit voice file.")]
        NOT_16BIT,
        [DescriptionAttribute("\"FILE_NAME\" should be 16-bit, 24-bit or 32-bit.")]
        OVER_16BIT,
        [DescriptionAttribute("\"FILE_NAME\" format error!")]
        FILE_FORMAT_ERR,
        /// <summary>
        /// This message spans two lines through the \r\n in its text.
        /// </summary>
        [DescriptionAttribute("\"FILE_NAME\" was created with an abolished file format of Quick-IO v1.10.\r\nPlease re-create it with Quick-IO 2.4 or newer!")]
        OLD_QIO_FORMAT,
        /// <summary>
        /// Besides FILE_NAME this text has two range tokens, named by the members of
        /// NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION below.
        /// </summary>
        [DescriptionAttribute("\"FILE_NAME\" should be between MINIMUM_SAMPLE_RATE and MAXIMUM_SAMPLE_RATE KHz.")]
        NOT_SURPORT_SAMPLE_RATE,
        [DescriptionAttribute("\"FILE_NAME\" is not a pcm or ieeefloat file!")]
        NOT_PCM_FILE,
        [DescriptionAttribute("\"FILE_NAME\" is not a wav file!")]
        NOT_WAV_FILE,
        [DescriptionAttribute("\"FILE_NAME\" is not a nyw file!")]
        NOT_NYW_FILE,
        [DescriptionAttribute("\"FILE_NAME\" is not a telrevan file!")]
        NOT_TELREVAN_FILE,
        /// <summary>
        /// SAMPLE_COUNT is a token here, while SHORT_SAMPLE_512 has the count 512 written into its
        /// text.
        /// </summary>
        [DescriptionAttribute("\"FILE_NAME\" is too short, at least SAMPLE_COUNT samples are required.")]
        SHORT_SAMPLE,
        [DescriptionAttribute("Encoding QIO file \"FILE_NAME\" error.")]
        QIO_ENCODING_ERROR,
        [DescriptionAttribute("Encoding voice file \"FILE_NAME\" error.")]
        VOICE_ENCODING_ERROR,
        [DescriptionAttribute("\"FILE_NAME\" is not a mp3 file!")]
        NOT_MP3_FILE,
        [DescriptionAttribute("\"FILE_NAME\" is a old format file!")]
        FILE_FORMAT_OLD,
        [DescriptionAttribute("\"FILE_NAME\" is a new format file!")]
        FILE_FORMAT_NEW,
        /// <summary>
        /// CANCEL_ENCODING (20), USER_CANCELED (29) and CONVERT_CANCEL (33) share this text but
        /// have different values, so the message alone does not tell which code was returned.
        /// </summary>
        [DescriptionAttribute("Session cancelled!")]
        CANCEL_ENCODING,
        [DescriptionAttribute("\"FILE_NAME\" should be 32-bit or 64-bit.")]
        OVER_32BIT,
        [DescriptionAttribute("\"FILE_NAME\" is not a csv file!")]
        NOT_CSV_FILE,
        [DescriptionAttribute("Analysis fail!")]
        ANALYSIS_FAIL,
        /// <summary>
        /// This reports success yet has value 24, not 0, so a test against OK or its aliases alone
        /// counts it as not OK.
        /// </summary>
        [DescriptionAttribute("Analysis success!")]
        ANALYSIS_SUCCESS,
        [DescriptionAttribute("Encoding \"FILE_NAME\" failed with an unknown error!")]
        UNKNOWN_ERROR,
        [DescriptionAttribute("\"FILE_NAME\" is too short, at least 512 samples are required.")]
        SHORT_SAMPLE_512,
        [DescriptionAttribute("Encoding \"FILE_NAME\" went wrong!")]
        FILE_ENCODE_WRONG,
        [DescriptionAttribute("Encoding \"FILE_NAME\" gave an unknown result!")]
        UNKNOWN_RESULT,
        [DescriptionAttribute("Session cancelled!")]
        USER_CANCELED,
        [DescriptionAttribute("Processing \"FILE_NAME\" failed!")]
        PROCESSING_FAILED,
        [DescriptionAttribute("Encoding \"FILE_NAME\" failed!")]
        ENCODING_FAILED,
        [DescriptionAttribute("Encoding \"FILE_NAME\" stopped with an undefined error!")]
        UNDEFINED,
        [DescriptionAttribute("Session cancelled!")]
        CONVERT_CANCEL,
        [DescriptionAttribute("Cannot convert \"FILE_NAME\"!")]
        CANNOT_CONVERT,
        [DescriptionAttribute("Decoding \"FILE_NAME\" failed!")]
        Failure,
        [DescriptionAttribute("\"FILE_NAME\" is not supported here.")]
        Unsupported,
        [DescriptionAttribute("\"FILE_NAME\" is a virtual composition and has no voice data.")]
        VirtualComposition,
        [DescriptionAttribute("The marks of \"FILE_NAME\" are invalid.")]
        SmallFileMarkInvalid,
        [DescriptionAttribute("The levels of \"FILE_NAME\" do not fit its samples.")]
        Telrevan_Error_Samples,
        [DescriptionAttribute("\"FILE_NAME\" is too large for the memory.")]
        ExceedsMemory,
        [DescriptionAttribute("Too many voice files with \"FILE_NAME\".")]
        ExceedsFileCount,
        [DescriptionAttribute("The address set of \"FILE_NAME\" cannot exceed the file count.")]
        AddressSetCannotExceedsFileCount,
        [DescriptionAttribute("The channel type of \"FILE_NAME\" is not supported.")]
        UnsupportAnalogChannelType,
        [DescriptionAttribute("\"FILE_NAME\" is a wave file with normal coding.")]
        WAVE_CODING_NORMAL,
        [DescriptionAttribute("\"FILE_NAME\" is a 44100 Hz wave file with normal coding.")]
        WAVE_44100HZ_CODING_NORMAL,
        [DescriptionAttribute("\"FILE_NAME\" is a wave file with PADPCM coding.")]
        WAVE_PADPCM_CODING,
        [DescriptionAttribute("\"FILE_NAME\" is a 96000 Hz wave file with PADPCM coding.")]
        WAVE_96000HZ_CODING_PADPCM,
        [DescriptionAttribute("\"FILE_NAME\" is a wave file with 8-bit coding.")]
        WAVE_8BIT_CODING,
        [DescriptionAttribute("\"FILE_NAME\" is a wave file with telrevan coding.")]
        WAVE_TELREVAN_CODING,
        [DescriptionAttribute("The sample rate of \"FILE_NAME\" is not valid for NY4.")]
        NY4_INVALID_SAMPLE_RATE,
        [DescriptionAttribute("The sample rate of \"FILE_NAME\" is not valid for NY5.")]
        NY5_INVALID_SAMPLE_RATE,
        [DescriptionAttribute("The frequency of \"FILE_NAME\" is not valid, SAMPLE_COUNT samples.")]
        NY5_INVALID_FREQUENCY,
        [DescriptionAttribute("The sample rate of \"FILE_NAME\" is not supported by this series.")]
        NY5_NOT_SUPPORT_MONO_SERIES_SAMPLE_RATE,
        [DescriptionAttribute("The sample rate of \"FILE_NAME\" is not valid.")]
        WavInvalidRate,
        [DescriptionAttribute("The sample rate of \"FILE_NAME\" is not an integer frequency.")]
        WavNotIntegerFrequency,
        [DescriptionAttribute("The channels of \"FILE_NAME\" are not valid for NY6.")]
        NY6WavChannelvalid,
        /// <summary>
        /// Other names the tools use for the codes above: each shares the value of the code it
        /// names, and its description and message are that code's.
        /// </summary>
        [DescriptionAttribute("OK")]
        Success = OK,
        /// <summary>
        /// Enum.ToString and Enum.GetName may return any name sharing a value, so OK can come out
        /// as Success, Succeed or Ok. Repeating the description on each alias keeps a lookup
        /// through whichever name comes back on the same text.
        /// </summary>
        [DescriptionAttribute("OK")]
        Succeed = OK,
        [DescriptionAttribute("OK")]
        Ok = OK,
        [DescriptionAttribute("Session cancelled!")]
        Cancel = CANCEL_ENCODING,
        [DescriptionAttribute("Unknown \"FILE_NAME\" type!")]
        UnknowFileFormat = UNKNOWN_FILE_TYPE,
        [DescriptionAttribute("Unknown \"FILE_NAME\" type!")]
        UnknownType = UNKNOWN_FILE_TYPE,
        [DescriptionAttribute("Unknown \"FILE_NAME\" type!")]
        FormatNotSupport = UNKNOWN_FILE_TYPE,
        [DescriptionAttribute("Cannot open \"FILE_NAME\"!")]
        NotFound = CANNOT_OPEN_FILE,
        [DescriptionAttribute("\"FILE_NAME\" is not a pcm or ieeefloat file!")]
        UnsupportNonPCMSample = NOT_PCM_FILE,
        [DescriptionAttribute("\"FILE_NAME\" is too short, at least SAMPLE_COUNT samples are required.")]
        DataIsZero = SHORT_SAMPLE,
        [DescriptionAttribute("\"FILE_NAME\" should be between MINIMUM_SAMPLE_RATE and MAXIMUM_SAMPLE_RATE KHz.")]
        WavUnsupportedRate = NOT_SURPORT_SAMPLE_RATE,
        [DescriptionAttribute("\"FILE_NAME\" is not a mono voice file.")]
        WavInvalidChannels = NOT_MONO,
    }

    /// <summary>
    /// Tokens of the NOT_SURPORT_SAMPLE_RATE message; a member's name is the token text.
    /// </summary>
    internal enum NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION
    {
        /// <summary>
        /// These names must stay spelled exactly as the tokens in the NOT_SURPORT_SAMPLE_RATE text.
        /// Renaming one side alone breaks the match.
        /// </summary>
        MINIMUM_SAMPLE_RATE,
        MAXIMUM_SAMPLE_RATE,
    }

    /// <summary>
    /// Target kinds numbered 0 to 15 in declared order, from PCT 0 to ADM 15.
    /// </summary>
    internal enum TargetFileType
    {
        PCT,
        AD5,
        AD,
        RampTable,
        V5X,
        SR7,
        V7X,
        ADSR,
        VNX,
        Subband,
        CELP,
        uLaw,
        Subband2,
        SR,
        V5PX,
        ADM,
    }
}

namespace Quaneno.Audio.Encode.NY3
{
    public enum OptionType : int
    {
        /// <summary>
        /// First is 0 through Fourth_2nd at 4, then AddressAlignment 5 and VADMin 6. The OptionN
        /// names reuse 0 to 4 and add no new values.
        /// </summary>
        First, Second, Third,
        Fourth_1nd, Fourth_2nd,

        /// <summary>
        /// Options of their own that the demo decoders (address alignment) and the VAD
        /// encoding (VADMin) ask for.
        /// </summary>
        AddressAlignment, VADMin,

        /// <summary>
        /// The scale options under their numbered names.
        /// </summary>
        Option1 = First, Option2 = Second, Option3 = Third,
        Option4_1 = Fourth_1nd, Option4_2 = Fourth_2nd,
    }

    public enum QIoType : int
    {
        /// <summary>
        /// First is 0 and Second is 1, and every other name collapses onto one of these two. A
        /// switch over QIoType therefore has just two distinct cases, and two aliases of one value
        /// as separate case labels do not compile.
        /// </summary>
        First, Second,

        /// <summary>
        /// Other names the tools use: the second QIO scale goes by SecondQIO, Type2, IO2, IOMode
        /// and DSA6031; every name for the plain (first) scale, with the second QIO not in use,
        /// is First.
        /// </summary>
        SecondQIO = Second, Type2 = Second, IO2 = Second, IOMode = Second, DSA6031 = Second,
        None = First, NONE = First, Disable = First, DISABLE = First, NoSupport = First,
        General = First, IO8bit = First, NY3B = First, QIndex = First, QIO = First, Qio0 = First,
        QIO_1M = First, QIO_AUTO = First, MODE_NSQIO = First, DynamicIO = First, Adaptive = First,
    }

    public enum EncodeType : int
    {
        /// <summary>
        /// EV is 0 and OTP is 1.
        /// </summary>
        EV, OTP
    }
}
