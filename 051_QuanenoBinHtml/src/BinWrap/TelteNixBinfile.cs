/*
 * TelteNixBinfile chooses the value type used to read each option item for this family and passes
 * every unlisted item to BinFileWrap.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    /// <summary>
    /// Wrapper for the TELTENIX family. The options it handles are mostly fail-safe checks and LCD
    /// drive settings.
    /// </summary>
    class TelteNixBinfile : BinFileWrap
    {
        public TelteNixBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {
        }
        /// <summary>
        /// The fail-safe checks have different types. Checks 1, 6 and 7 are read as SwitchType, 2
        /// and 5 as DivideType, 3 as LcdChargePumpType and 4 as ConnectType.
        /// </summary>
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                // The amplitude limiter voltage item is read as CurrentType, not as a voltage
                // type.
                case OptionItem.AmplitudeLimiterVoltageSelect: return GetFileOption<CurrentType>(option);
                case OptionItem.Capacitance: return GetFileOption<Capacitance>(option);
                case OptionItem.FailSafeCheck1Switch: return GetFileOption<SwitchType>(option);
                case OptionItem.FailSafeCheck2Divide: return GetFileOption<DivideType>(option);
                case OptionItem.FailSafeCheck3Charge: return GetFileOption<LcdChargePumpType>(option);
                case OptionItem.FailSafeCheck4Selection: return GetFileOption<ConnectType>(option);
                case OptionItem.FailSafeCheck5Divide: return GetFileOption<DivideType>(option);
                case OptionItem.FailSafeCheck6Switch: return GetFileOption<SwitchType>(option);
                case OptionItem.FailSafeCheck7Switch: return GetFileOption<SwitchType>(option);
                case OptionItem.LcdSegmentVdrainChargeP1: return GetFileOption<SwitchType>(option);
                // Both oscillator adjustment items are read as a list of Option<PercentageType>,
                // so the result holds several percentage options instead of one value.
                case OptionItem.Percentage_OSCADJ: return GetFileOption<List<Option<PercentageType>>>(option);
                case OptionItem.Percentage_OSCADJ1: return GetFileOption<List<Option<PercentageType>>>(option);
                case OptionItem.Vlcd: return GetFileOption<VlcdSourceType>(option);
                default: return base.GetOption(option);
            }
        }

    }
}
