/*
 * Column over REG_IO_DIR that relabels the base column's result as "Input" for the Input mode and
 * "Output" for any other mode; results of other types, including null, pass through unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny9T
{
    internal class Ny9TPinDirectionColumn : TableColumn
    {
        public Ny9TPinDirectionColumn()
            : base(OptionItem.REG_IO_DIR)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var rawResult = base.GetOption(target, binfile);
            var opt = rawResult as ITypeResult<PinIoModeType>;
            if (opt == null) return rawResult;

            if (opt.Value == PinIoModeType.Input)
            {
                return new ChangeTextResult("Input", rawResult);
            }
            else
            {
                return new ChangeTextResult("Output", rawResult);
            }
        }
    }
}
