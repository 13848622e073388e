/*
 * Pin table column for PinIoMode that labels touch-key, PWM and reset modes as "Touch-Key",
 * "PWM-IO" and "Reset". Any other IO-mode value shows "Normal-IO", while a null or differently
 * typed result is returned as is.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny9T
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Ny9TPinModeColumn : TableColumn
    {
        public Ny9TPinModeColumn()
            : base(OptionItem.PinIoMode, false)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = base.GetOption(target, binfile);

            var ktResult = result as ITypeResult<PinIoModeType>;
            if (ktResult == null)
                return result;

            if (ktResult.Value == PinIoModeType.TkIo)
                return new ChangeTextResult("Touch-Key", result);

            if (ktResult.Value == PinIoModeType.PwmIo)
                return new ChangeTextResult("PWM-IO", result);

            if (ktResult.Value == PinIoModeType.Reset)
                return new ChangeTextResult("Reset", result);

            return new ChangeTextResult("Normal-IO", result);
        }
    }
}
