/*
 * Wraps a bin file for the NY1 chip. It answers four step-count extended options by counting
 * sentences, picks NY1SignalSection as the voice section, and reads four chip options with their
 * own types. Anything it does not match goes to the base class.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny1Binfile : BinFileWrap
    {
        public Ny1Binfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {
        }

        public override IResult GetExtOption(ExtOptionItem option)
        {
            // Each step count is the number of sentences GetSentences returns for one pairing.
            // Oky1 uses StepTableType.Slow and Oky2 uses Fast; Mode1 uses SentencesModeType.Slow
            // and Mode2 uses Fast. For example, StepCountOky2Mode1 counts the Slow sentences of
            // the Fast step table.
            switch (option)
            {
                case ExtOptionItem.StepCountOky1Mode1:
                {
                    var count = GetSentences(SentencesModeType.Slow, StepTableType.Slow).Count;
                    // The count is passed as both values of the TypeResult, with an empty string
                    // as the third argument.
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
            // Items with no case, and items the switch does not return from, end here.
            return base.GetExtOption(option);
        }

        public override IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<NY1SignalSection>();
        }

        public override IResult GetOption(OptionItem option)
        {
            // There is no default branch. Unmatched items leave the switch and reach the base call
            // below.
            switch (option)
            {
                case OptionItem.POD_CONFIG:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.OLVL:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.PU_ADC:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.PIEZO:
                    return GetFileOption<SwitchType>(option);
            }

            return base.GetOption(option);
        }
    }
}
