/*
 * Column over RawIOMode that labels touch-key, PWM and reset pins and shows "Normal-IO" for every
 * other IO mode; a result that is not an IO mode is returned as is.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Ny9T
{
    internal class Ny9TPinModeColumn : TableColumn
    {
        public Ny9TPinModeColumn()
            : base(OptionItem.RawIOMode)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var rawResult = base.GetOption(target, binfile);
            var opt = rawResult as ITypeResult<PinIoModeType>;
            if (opt == null) return rawResult;

            if (opt.Value == PinIoModeType.TOUCHKEY)
            {
                return new ChangeTextResult("Touch-Key", rawResult);
            }
            if (opt.Value == PinIoModeType.PWM)
            {
                return new ChangeTextResult("PWM-IO", rawResult);
            }
            if (opt.Value == PinIoModeType.Reset)
            {
                return new ChangeTextResult("Reset", rawResult);
            }
            // Any mode other than the three above, including Input, lands here.
            return new ChangeTextResult("Normal-IO", rawResult);
        }
    }
}
