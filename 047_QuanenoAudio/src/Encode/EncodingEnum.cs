using System.ComponentModel;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Descriptions are user message templates. FILE_NAME, MINIMUM_SAMPLE_RATE, MAXIMUM_SAMPLE_RATE
    /// and SAMPLE_COUNT are tokens that get replaced, so keep their spelling when you edit the
    /// text.
    /// </summary>
    public enum EncodingResultCode
    {
        /// <summary>
        /// Only OK is numbered explicitly, so add new codes at the end. Inserting one in the middle
        /// changes the number of every later code.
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
        [DescriptionAttribute("\"FILE_NAME\" was created with an abolished file format of Quick-IO v1.10.\r\nPlease re-create it with Quick-IO 2.4 or newer!")]
        OLD_QIO_FORMAT,
        /// <summary>
        /// The two rates go into the text in kHz.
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
        [DescriptionAttribute("Session cancelled!")]
        CANCEL_ENCODING,
        [DescriptionAttribute("\"FILE_NAME\" should be 32-bit or 64-bit.")]
        OVER_32BIT,
        [DescriptionAttribute("\"FILE_NAME\" is not a csv file!")]
        NOT_CSV_FILE,
        [DescriptionAttribute("Analysis fail!")]
        ANALYSIS_FAIL,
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
    }

    /// <summary>
    /// Tokens of the NOT_SURPORT_SAMPLE_RATE message; a member's name is the token text.
    /// </summary>
    internal enum NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION
    {
        MINIMUM_SAMPLE_RATE,
        MAXIMUM_SAMPLE_RATE,
    }

    /// <summary>
    /// Members are numbered implicitly, so their order fixes their values.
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
        First, Second, Third,
        Fourth_1nd, Fourth_2nd
    }

    public enum QIoType : int
    {
        First, Second
    }

    public enum EncodeType : int
    {
        EV, OTP
    }
}
