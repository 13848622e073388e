/*
 * Pin table column whose output-type text depends on the pin's IO mode. PWM-mode pins show their
 * connect type, with Out as "Drive" and In as "Sink". All other pins show their output type, with
 * OpenDrain as "Open-Drain" and CMOS as "CMOS". Values without a label keep their original result
 * text.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny9T
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Ny9TPinOutputTypeColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            ITypeResult<PinIoModeType> modeResult = target.GetOption(OptionItem.PinIoMode) as ITypeResult<PinIoModeType>;
            // A pin with a missing or differently typed PinIoMode result is treated as normal IO
            // rather than rejected.
            if (modeResult != null && modeResult.Value == PinIoModeType.PwmIo)
                return this.PwmMode(target, binfile);
            return this.NormalIoMode(target, binfile);
        }

        private IResult NormalIoMode(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(OptionItem.OutputType);

            var otResult = result as ITypeResult<PinOutputType>;
            if (otResult == null)
                return result;

            if (otResult.Value == PinOutputType.OpenDrain)
                return new ChangeTextResult("Open-Drain", result);

            if (otResult.Value == PinOutputType.CMOS)
                return new ChangeTextResult("CMOS", result);

            return result;
        }

        private IResult PwmMode(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(OptionItem.ConnectType);

            var typeResult = result as ITypeResult<ConnectedType>;
            if (typeResult == null)
                return result;

            if (typeResult.Value == ConnectedType.Out)
                return new ChangeTextResult("Drive", result);
            if (typeResult.Value == ConnectedType.In)
                return new ChangeTextResult("Sink", result);

            return result;
        }
    }
}
