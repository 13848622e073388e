using System.Windows;
using System.Windows.Media.Animation;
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
