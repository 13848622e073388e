/*
 * Produces the " / max" suffix for the maximum sentence count. A missing or zero maximum gives
 * empty text with a value of 0, and for example 20 gives " / 20".
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class Ny4MaxSentenceField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = binfile.GetOption(OptionItem.MaxSentenceCount);
            if (result == null)
                return new GeneralResult("", 0);

            int value = result.GetValue();
            return value == 0 ? new GeneralResult("", 0) : new GeneralResult($" / {value}", value);
        }
    }
}
