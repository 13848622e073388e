/*
 * Pin table column for the PinDirection option that relabels the base column's result. Input shows
 * "Input", and every other IO-mode value shows "Output". Results that are null or not an IO-mode
 * result pass through untouched.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny9T
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Ny9TPinDirectionColumn : TableColumn
    {
        public Ny9TPinDirectionColumn()
            : base(OptionItem.PinDirection, false)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = base.GetOption(target, binfile);

            var dirResult = result as ITypeResult<PinIoModeType>;
            if (dirResult == null)
                return result;

            if (dirResult.Value == PinIoModeType.Input)
                return new ChangeTextResult("Input", result);

            return new ChangeTextResult("Output", result);
        }
    }
}
