/*
 * Labels a pin's output type, choosing its source by IO mode. PWM pins read PWM_BUZ_Mode and show
 * "Drive" for CMOS or "Sink" for open drain, while other pins read RD_OD and show "CMOS" or
 * "Open-Drain". Unmatched values or differently typed results pass through unchanged. Options are
 * read from the target directly, without calling the base column.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny9T
{
    internal class Ny9TPinOutputTypeColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var ioMode = target.GetOption(OptionItem.RawIOMode) as ITypeResult<PinIoModeType>;
            // A missing or non-IO-mode RawIOMode counts as normal IO.
            if (ioMode!=null && ioMode.Value == PinIoModeType.PWM)
            {
                return PwmMode(target);
            }
            return NormalIoMode(target);
        }

        IResult NormalIoMode(IGetOptionable target)
        {
            var rawResult = target.GetOption(OptionItem.RD_OD);
            var opt = rawResult as ITypeResult<PinOutputType>;
            if (opt == null) return rawResult;

            if (opt.Value == PinOutputType.OpenDrain)
            {
                return new ChangeTextResult("Open-Drain", rawResult);
            }
            if (opt.Value == PinOutputType.Cmos)
            {
                return new ChangeTextResult("CMOS", rawResult);
            }
            return rawResult;
        }

        IResult PwmMode(IGetOptionable target)
        {
            var rawResult = target.GetOption(OptionItem.PWM_BUZ_Mode);
            var opt = rawResult as ITypeResult<ConnectType>;
            if (opt == null) return rawResult;

            if (opt.Value == ConnectType.CMOS)
            {
                return new ChangeTextResult("Drive", rawResult);
            }
            if (opt.Value == ConnectType.OpenDrain)
            {
                return new ChangeTextResult("Sink", rawResult);
            }
            return rawResult;
        }
    }
}
