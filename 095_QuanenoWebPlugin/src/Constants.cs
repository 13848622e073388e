using System.Windows;
using System.Windows.Media.Animation;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Web.Plugin
{
    /// <summary>
    /// Only AskWritingTimes makes the OK command validate the requested count; the other values
    /// close with true.
    /// </summary>
    public enum WritingTimeDisplayType
    {
        AskWritingTimes,
        DownloadedResult,
        RecalledResult
    }

    /// <summary>
    /// Definition of function.
    /// </summary>
    public enum FunctionEnum
    {
        General,
        MtpErase,
        OtpBlankCheck,
        OtpProgram,
        OtpVerify,
        OtpProtect,
        ExternalErase,
        ExternalBlankCheck,
        ExternalProgram,
        ExternalVerify,
        RollingCode,
        EnforceProgram,
        WritingTime,
        BinCompare,
        ConfigSetting,
        FDBWrite
    }
}

namespace Quaneno.Web.Plugin
{
    /// <summary>
    /// The bin options and the chip that the writing-times service treats apart.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The voice-recognition key of a CYBERON_SDS file: its checksum is sent as the file
        /// checksum, and its user must be there too.
        /// </summary>
        internal const OptionItem CYBERON_VOICE_RECOGNITION_KEY_CHECKSUM = OptionItem.CyberonVoiceRecognitionFileChecksum;

        internal const OptionItem CYBERON_VOICE_RECOGNITION_KEY_SIGNATURE = OptionItem.CyberonVoiceRecognitionFileUser;

        /// <summary>
        /// The chip whose free samples get the largest signed 16-bit count.
        /// </summary>
        internal const OtpId LDC45R = OtpId.LDC45R;
    }
}
