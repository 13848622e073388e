/*
 * Declares the wrapped view of a loaded binary file that the HTML output reads from. It gives file
 * facts such as the checksum, size, tool version, licenses and frequency. It also returns the
 * chip, the series, the recommended OTP, the pins and the section lists for voice, melody, mute,
 * sentences and SPI resources. Because it extends IGetOptionable, the same option lookups work on
 * the whole file as on a single pin through IPinWarp.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

using static Quaneno.Bin.Core.Options.SentencesModeType;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// Extra option keys that go beyond OptionItem and are asked for through GetExtOption.
    /// </summary>
    enum ExtOptionItem
    {
        SentenceMode,
        StepTableType,
        StepCountOky1Mode1,
        StepCountOky1Mode2,
        StepCountOky2Mode1,
        StepCountOky2Mode2,
        NY9US01_KeyTable,
        NY8_PinSmallSink,
        NY8_PinSmallDriveSink,
    }
    interface IBinFileWrap:IGetOptionable
    {
        IBinFile BinFile { get; }
        string CheckSum { get; }
        string Client { get; }
        string FileName { get; }
        string FileSize { get; }
        string IcName { get; }
        bool IsSupportOtp { get; }
        bool IsSupportRollingCode { get; }
        IEnumerable<QuanenoLicense> Licenses { get; }
        double SourceFrequecny { get; }
        string ToolName { get; }
        string ToolVerInternal { get; }
        string ToolVersion { get; }
        double TrimPercentage { get; }
        /// <summary>
        /// UsedRom is the only member here with a setter, so it can be assigned after the wrapper
        /// exists.
        /// </summary>
        string UsedRom { get; set; }
        Chip GetChip();
        IList<ISectionItem> GetMelodySection();
        IList<ISectionItem> GetMuteSection();
        IList<IPinWarp> GetPins();
        OtpId GetRecommendedOtp();
        /// <summary>
        /// Sentences come back filtered by both a sentences mode and a step table type.
        /// </summary>
        IList<ISectionItem> GetSentences(SentencesModeType mode, StepTableType table);
        ChipSeries GetSeries();
        IList<ISectionItem> GetSpiActionSection();
        List<ISectionItem> GetSpiResourceCvrSection();
        List<ISectionItem> GetSpiResourceLedStringSection();
        List<ISectionItem> GetSpiResourceRecordSection();
        IList<ISectionItem> GetSpiResourceSection();
        List<ISectionItem> GetSpiResourceVoiceTagSection();
        IList<ISectionItem> GetVoiceSection();
    }
}
