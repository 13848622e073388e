/*
 * Produces the heading text "<pin name> Trigger Function Range: " for a pin target; any target
 * that is not a pin gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class TriggerPinField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var pin = target as IPinWarp;
            if (pin == null) return null;
            return new GeneralResult(string.Format("{0} Trigger Function Range: ", pin.GetName()));
        }
    }
}
