/*
 * Adapts a bin file for another chip family. It types step-count, step-table, oscillator and
 * synthesis options before falling back to BinFileWarp, and it reports sentence counts per table
 * and mode. Voice and mute sections are built from NY2-specific section types, while melody stays
 * with the base. When the chip belongs to the NY2 series, the pin list is rewrapped so the P1_OKY
 * pin reports the name IO1 and hides its options.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny2Binfile : BinFileWarp
    {
        public Ny2Binfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otp)
            :base(binfile, config, otp)
        { }

        /// <summary>
        /// Uses the same mapping as Ny1Binfile. For example, three sentences in Mode2 of OkyTable1
        /// give 3 for StepCountOky1Mode2.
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
            // SentenceMode, StepTableType and any item not listed above go to the base class.
            return base.GetExtOption(option);
        }

        /// <summary>
        /// Each group below reads the raw file option with its own type argument. An item that
        /// belongs to no group reaches the base class.
        /// </summary>
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.Oscillator:
                    return GetFileOption<SwitchType>(option);
                // Step counts are listed for OKY1, OKY2 and IO1 to IO8, each in two modes, and all
                // are read as plain integers.
                case OptionItem.OKY1_MD1_STEP_COUNT:
                case OptionItem.OKY1_MD2_STEP_COUNT:
                case OptionItem.OKY2_MD1_STEP_COUNT:
                case OptionItem.OKY2_MD2_STEP_COUNT:
                case OptionItem.IO1_MD1_STEP_COUNT:
                case OptionItem.IO1_MD2_STEP_COUNT:
                case OptionItem.IO2_MD1_STEP_COUNT:
                case OptionItem.IO2_MD2_STEP_COUNT:
                case OptionItem.IO3_MD1_STEP_COUNT:
                case OptionItem.IO3_MD2_STEP_COUNT:
                case OptionItem.IO4_MD1_STEP_COUNT:
                case OptionItem.IO4_MD2_STEP_COUNT:
                case OptionItem.IO5_MD1_STEP_COUNT:
                case OptionItem.IO5_MD2_STEP_COUNT:
                case OptionItem.IO6_MD1_STEP_COUNT:
                case OptionItem.IO6_MD2_STEP_COUNT:
                case OptionItem.IO7_MD1_STEP_COUNT:
                case OptionItem.IO7_MD2_STEP_COUNT:
                case OptionItem.IO8_MD1_STEP_COUNT:
                case OptionItem.IO8_MD2_STEP_COUNT:
                    return GetFileOption<int>(option);
                // Step tables are listed only for OKY1, OKY2 and IO1 to IO6, so IO7 and IO8 table
                // items reach the base class. VoiceWrapMode and MuteRepeatMode share the
                // StepTableType reading.
                case OptionItem.OKY1_MD1_STEP_TABLE:
                case OptionItem.OKY1_MD2_STEP_TABLE:
                case OptionItem.OKY2_MD1_STEP_TABLE:
                case OptionItem.OKY2_MD2_STEP_TABLE:
                case OptionItem.IO1_MD1_STEP_TABLE:
                case OptionItem.IO1_MD2_STEP_TABLE:
                case OptionItem.IO2_MD1_STEP_TABLE:
                case OptionItem.IO2_MD2_STEP_TABLE:
                case OptionItem.IO3_MD1_STEP_TABLE:
                case OptionItem.IO3_MD2_STEP_TABLE:
                case OptionItem.IO4_MD1_STEP_TABLE:
                case OptionItem.IO4_MD2_STEP_TABLE:
                case OptionItem.IO5_MD1_STEP_TABLE:
                case OptionItem.IO5_MD2_STEP_TABLE:
                case OptionItem.IO6_MD1_STEP_TABLE:
                case OptionItem.IO6_MD2_STEP_TABLE:
                case OptionItem.VoiceWrapMode:
                case OptionItem.MuteRepeatMode:
                    return GetFileOption<StepTableType>(option);
                // SynthAlgorithm and MixMode are read as SwitchType, the same as Oscillator.
                case OptionItem.SynthAlgorithm:
                case OptionItem.MixMode:
                    return GetFileOption<SwitchType>(option);
                default:
                            return base.GetOption(option);
            }
            
        }
        public override System.Collections.Generic.IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<NY2VoiceSection>();
        }

        public override System.Collections.Generic.IList<ISectionItem> GetMuteSection()
        {
             return GetSection<NY2MuteSection>();
        }
        /// <summary>
        /// Starts from the base pin list. For NY2-series chips each pin is replaced in turn,
        /// keeping the count and order. Chips of any other series get the base list unchanged.
        /// </summary>
        protected override System.Collections.Generic.IList<IPinWarp> GetPinsFromFile()
        {
            var pins = base.GetPinsFromFile();
            if (GetChip().ChipSeries == Quaneno.Core.New.ChipSeries.NY2)
            {
                var wrapPins = new System.Collections.Generic.List<IPinWarp>();
                foreach (var item in pins)
                {
                    // P1_OKY becomes PinOky and P1_IO1 becomes PinIo1. Every other pin is added as
                    // it is.
                    if (item.GetPinType() == PinType.P1_OKY) wrapPins.Add(new PinOky(item));
                    else if (item.GetPinType() == PinType.P1_IO1) wrapPins.Add(new PinIo1(item));
                    else wrapPins.Add(item);
                }
                return wrapPins;
            }
            return pins;
        }
        
        /// <summary>
        /// Decorator over the OKY pin that overrides only the short name and option visibility.
        /// Every other call goes to the wrapped pin.
        /// </summary>
        class PinOky : PinWrapAdapter
        {
            public PinOky(IPinWarp target):base(target)
            {
            }
            public override string GetName()
            {
                return "IO1";
            }
            /// <summary>
            /// Always true, so the OKY pin's options stay hidden whatever the wrapped pin reports.
            /// </summary>
            public override bool HideOption
            {
                get
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Adds no overrides, so it behaves exactly like the wrapped P1_IO1 pin while being a
        /// distinct type.
        /// </summary>
        class PinIo1 : PinWrapAdapter
        {
            public PinIo1(IPinWarp target):base(target)
            {
            }
        }
    }
}
