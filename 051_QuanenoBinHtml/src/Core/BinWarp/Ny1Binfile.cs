/*
 * Adapts one chip family's bin file. It reads Oscillator as a SwitchType, builds voice sections
 * from NY1SignalSection and reports how many step sentences each of two tables holds in each of
 * two modes. Every other request goes to BinFileWarp.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny1Binfile : BinFileWarp
    {
        public Ny1Binfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otp)
            :base(binfile, config, otp)
        { }
        /// <summary>
        /// Only Oscillator gets a type here. Any other item falls back to the base class reading.
        /// </summary>
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.Oscillator:
                    return GetFileOption<SwitchType>(option);
                default:
                    return base.GetOption(option);
            }
        }
        public override System.Collections.Generic.IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<NY1SignalSection>();
        }
        /// <summary>
        /// Each step-count item selects one mode and table pair for GetSentences, and that list's
        /// Count is passed as both of the first two TypeResult arguments, with empty text. An empty
        /// table therefore gives 0.
        /// </summary>
        public override IResult GetExtOption(ExtOptionItem option)
        {
            switch (option)
            {
                case ExtOptionItem.StepCountOky1Mode1:
                    {
                        int count = GetSentences(SentencesModeType.Mode1, StepTableType.OkyTable1).Count;
                        return new TypeResult<int>(count, count, "");
                    }
                case ExtOptionItem.StepCountOky1Mode2:
                    {
                        int count = GetSentences(SentencesModeType.Mode2, StepTableType.OkyTable1).Count;
                        return new TypeResult<int>(count, count, "");
                    }
                case ExtOptionItem.StepCountOky2Mode1:
                    {
                        int count = GetSentences(SentencesModeType.Mode1, StepTableType.OkyTable2).Count;
                        return new TypeResult<int>(count, count, "");
                    }
                case ExtOptionItem.StepCountOky2Mode2:
                    {
                        int count = GetSentences(SentencesModeType.Mode2, StepTableType.OkyTable2).Count;
                        return new TypeResult<int>(count, count, "");
                    }
            }
            // Items with no case here, including SentenceMode and StepTableType, are answered by
            // the base class.
            return base.GetExtOption(option);
        }
    }
}
