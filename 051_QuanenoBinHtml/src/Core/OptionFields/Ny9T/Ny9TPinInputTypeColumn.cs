/*
 * Pin table column for PinInputType that gives weak pull-low, strong pull-low and floating inputs
 * hyphenated labels such as "Weak-Pull-Low". Other input types, null results and results of
 * another type are returned exactly as the base column produced them.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny9T
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Ny9TPinInputTypeColumn : TableColumn
    {
        public Ny9TPinInputTypeColumn()
            : base(OptionItem.PinInputType, false)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = base.GetOption(target, binfile);

            var typeResult = result as ITypeResult<PinInputType>;
            if (typeResult == null)
                return result;

            if (typeResult.Value == PinInputType.WeakPullLow)
                return new ChangeTextResult("Weak-Pull-Low", result);

            if (typeResult.Value == PinInputType.StrongPullLow)
                return new ChangeTextResult("Strong-Pull-Low", result);

            if (typeResult.Value == PinInputType.Floating)
                return new ChangeTextResult("Floating", result);

            return result;
        }
    }
}
