/*
 * Declares option items kept outside OptionItem, and the contract for a wrapped bin file. The
 * contract covers header text such as client, IC name, checksum and tool version, chip and OTP
 * details, and access to pins and to voice, mute, melody and sentence sections.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Html.Core
{
    /// <summary>
    /// The first two items describe a single step entry. The last four are file-wide sentence
    /// counts for each table and mode.
    /// </summary>
    enum ExtOptionItem
    { 
        SentenceMode,
        StepTableType,
        StepCountOky1Mode1,
        StepCountOky1Mode2,
        StepCountOky2Mode1,
        StepCountOky2Mode2
    }

    interface IBinFileWarp : IGetOptionable
    {

        string Client { get; }
        string IcName { get; }
        string FileSize { get; }
        string FileName { get; }
        string ToolName { get; }
        string ToolVersion { get; }
        string ToolVerInternal { get; }
        string CheckSum { get; }
        bool IsSupportRollingCode { get; }
        bool IsSupportOtp { get; }
        string UsedRom { get; set; }

        double TrimPercentage { get; }
        double SourceFrequecny { get; }

        Chip GetChip();
        OtpId GetRecommendedOtp();
        IBinFile BinFile { get;} 
        IList<IPinWarp> GetPins();
        IList<ISectionItem> GetVoiceSection();
        IList<ISectionItem> GetMuteSection();
        IList<ISectionItem> GetMelodySection();
        ChipSeries GetSeries();
        IList<ISectionItem> GetSentences(Quaneno.Bin.Core.Options.SentencesModeType mode, Quaneno.Bin.Core.Options.StepTableType table);
    }
}
