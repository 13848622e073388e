/*
 * Passes the PwmKeyDebounce result through unchanged. It reads from the bin file, so the same
 * value appears whatever target is given.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class PwmKeyDebounceField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            return binfile.GetOption(OptionItem.PwmKeyDebounce);
        }
    }
}
