/*
 * Wraps a bin file for the NY2 chip. It answers the same four step-count extended options by
 * counting sentences for each speed pairing. It uses NY2MuteSection and NY2VoiceSection for the
 * mute and voice sections, and maps a long list of option items to their read types. Unmatched
 * items fall back to BinFileWrap.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    partial class Ny2Binfile : BinFileWrap
    {

        public Ny2Binfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {
        }

        public override IResult GetExtOption(ExtOptionItem option)
        {
            // Oky1 selects StepTableType.Slow and Oky2 selects Fast; Mode1 selects
            // SentencesModeType.Slow and Mode2 selects Fast. The result carries the sentence count
            // in both value positions with an empty text.
            switch (option)
            {
                case ExtOptionItem.StepCountOky1Mode1:
                {
                    var count = GetSentences(SentencesModeType.Slow, StepTableType.Slow).Count;
                    return new TypeResult<int>(count, count, "");
                }
                case ExtOptionItem.StepCountOky1Mode2:
                {
                    var count = GetSentences(SentencesModeType.Fast, StepTableType.Slow).Count;
                    return new TypeResult<int>(count, count, "");
                }
                case ExtOptionItem.StepCountOky2Mode1:
                {
                    var count = GetSentences(SentencesModeType.Slow, StepTableType.Fast).Count;
                    return new TypeResult<int>(count, count, "");
                }
                case ExtOptionItem.StepCountOky2Mode2:
                {
                    var count = GetSentences(SentencesModeType.Fast, StepTableType.Fast).Count;
                    return new TypeResult<int>(count, count, "");
                }
            }
            // Items without a case leave the switch and are handled by the base.
            return base.GetExtOption(option);
        }

        public override IList<ISectionItem> GetMuteSection()
        {
            return GetSection<NY2MuteSection>();
        }

        public override IResult GetOption(OptionItem option)
        {
            // Case labels that are stacked share one read type. For example, POD_CONFIG, PIEZO_A
            // and PIEZO_B all read as SwitchType.
            switch (option)
            {
                case OptionItem.MODE:
                    return GetFileOption<ChannelModeType>(option);
                case OptionItem.POD_CONFIG:
                case OptionItem.PIEZO_A:
                case OptionItem.PIEZO_B:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.MOD_LAW:
                case OptionItem.PSOST:
                case OptionItem.DR_SID:
                case OptionItem.PSOSEL:
                case OptionItem.PSO:
                case OptionItem.P1:
                case OptionItem.P2:
                case OptionItem.P3:
                case OptionItem.P4:
                case OptionItem.P5:
                case OptionItem.P6:
                case OptionItem.P7:
                case OptionItem.P8:
                case OptionItem.P9:
                case OptionItem.P10:
                case OptionItem.P11:
                case OptionItem.P12:
                case OptionItem.P13:
                case OptionItem.P14:
                case OptionItem.P15:
                    // MOD_LAW, the PSO items, DR_SID and P1 to P15 are read as plain integers
                    // rather than as an option enum.
                    return GetFileOption<int>(option);
                // P16 reads as StepTableType, while P1 to P15 read as int. The lower-case codes
                // (psost, p1...) are other names of the same OptionItem values, read above.
                case OptionItem.P16:
                    return GetFileOption<StepTableType>(option);
                // VDDnoBOTlevel reads as PwmFuseType, PIEZOfreq as PiezoBuzzerType, and PWMENV as
                // EnvelopeType.
                case OptionItem.VDDnoBOTlevel:
                    return GetFileOption<PwmFuseType>(option);
                case OptionItem.PIEZOfreq:
                    return GetFileOption<PiezoBuzzerType>(option);
                case OptionItem.PWMENV:
                    return GetFileOption<EnvelopeType>(option);
            }
            // With no default branch, every item not matched above reaches this call.
            return base.GetOption(option);
        }

        public override IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<NY2VoiceSection>();
        }
    }
}
