/*
 * Coder settings layered on IConfig, including the code number and version, frequency, OTP choice,
 * protection, trim offset and an option override. Protect and OtpId are nullable, and OtpId can be
 * set.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html
{
    public interface ICodeVerRule
    {
        /// <summary>
        /// Maps an input character to a code version character, using the extra rule data.
        /// </summary>
        char GetCodeVer(char ch, CodeVerRuleData extraInfo);
    }

    interface ICoderConfig: IConfig
    {
        string CodeNumber { get; }
        char CodeVer { get; }
        ICodeVerRule CodeVerRule { get; }
        double Frequency { get; }
        string NyCoderVersion { get; }
        IOptionOverride OptionOverride { get; }
        OtpId? OtpId { get; set; }
        string Prepare { get; }
        bool? Protect { get; }
        bool QWrtierExport { get; }
        TrimOffset TrimOffset { get; }
    }
}
