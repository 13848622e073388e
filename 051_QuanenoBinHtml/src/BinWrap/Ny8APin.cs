/*
 * Pin wrapper for NY8A chips. It reads its pull-up, sink, drive and enable options with fixed
 * types, and uses a MicronPin description to decide which of two small-sink extended options the
 * pin reports. DisableColumn turns a read value into a result whose text is replaced by "-".
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny8APin : AbstractPin
    {
        /// <summary>
        /// Set once in the constructor and read by GetExtOption. A null value would make those two
        /// extended options throw.
        /// </summary>
        private MicronPin micronPin;
        public Ny8APin(PinType pinType, IOption pin, MicronPin micronPin) : base(pinType, pin)
        {
            this.micronPin = micronPin;
        }

        public override IResult GetOption(OptionItem option)
        {
            // All PU pull-up items read as SwitchType. IO_SINK, DRI and SINK037K read as
            // CurrentType, and AD75K reads as PullHighResistorType.
            switch (option)
            {
                case OptionItem.PU037K:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU075K:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU150K:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU300K:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU600K:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU750K:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU1M2:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU2M4:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU4M8:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PU9M6:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.IO_SINK:
                    return GetFileOption<CurrentType>(option);
                case OptionItem.VBTEN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.VDDno:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.VDDon:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.DOEN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.WKUP_EN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.DRI:
                    return GetFileOption<CurrentType>(option);
                case OptionItem.AD75K:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.SINK037K:
                    return GetFileOption<CurrentType>(option);
                case OptionItem.OPT_ADCEN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.K1M2ENAB:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.K2M4ENAB:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.VIH:
                    return GetFileOption<SwitchType>(option);
                default:
                    return base.GetOption(option);
            }
        }

        public override IResult GetExtOption(ExtOptionItem option)
        {
            // Both extended items read the same OPT_ADCEN switch, but at most one returns a value
            // for a given pin. A BIG_DRIVER pin answers NY8_PinSmallSink, and any other pin
            // answers NY8_PinSmallDriveSink; the other item gives null.
            switch (option)
            {
                case ExtOptionItem.NY8_PinSmallSink:
                    if (micronPin.Supports(MicronPinFunction.BIG_DRIVER))
                    {
                        return GetFileOption<SwitchType>(OptionItem.OPT_ADCEN);
                    }
                    return null;
                case ExtOptionItem.NY8_PinSmallDriveSink:
                    if (micronPin.Supports(MicronPinFunction.BIG_DRIVER))
                    {
                        return null;
                    }
                    return GetFileOption<SwitchType>(OptionItem.OPT_ADCEN);
            }
            return base.GetExtOption(option);
        }

        /// <summary>
        /// Returns null when the option cannot be read. Otherwise it wraps the read result in a
        /// ChangeTextResult with the text "-", so the result is built from the read value while
        /// showing a dash.
        /// </summary>
        private IResult DisableColumn<T>(OptionItem option)
        {
            var result = GetFileOption<T>(option);
            if (result == null)
            {
                return null;
            }

            return new ChangeTextResult("-", result);
        }
    }
}
