/*
 * Column over PU_PDV that renames three pin input types to display labels; every other value, and
 * any result that is not an input type, passes through unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny9T
{
    internal class Ny9TPinInputTypeColumn : TableColumn
    {
        public Ny9TPinInputTypeColumn()
            : base(OptionItem.PU_PDV)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var rawResult = base.GetOption(target, binfile);
            var opt = rawResult as ITypeResult<PinInputType>;
            if (opt == null) return rawResult;

            // Mapping: Input_ST_Pull_Low to "Weak-Pull-Low", Input_Pull_Low to "Strong-Pull-Low",
            // Input_Floating to "Floating".
            if (opt.Value == PinInputType.Input_ST_Pull_Low)
            {
                return new ChangeTextResult("Weak-Pull-Low", rawResult);
            }
            if (opt.Value == PinInputType.Input_Pull_Low)
            {
                return new ChangeTextResult("Strong-Pull-Low", rawResult);
            }
            if (opt.Value == PinInputType.Input_Floating)
            {
                return new ChangeTextResult("Floating", rawResult);
            }
            return rawResult;
        }
    }
}
