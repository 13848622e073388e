/*
 * Field that only works on pin targets, giving a heading of the pin name followed by " Trigger
 * Function Range: "; any other target gives null.
 */
using System;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class TriggerPinField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var pin = target as IPinWarp;
            if (pin == null)
            {
                return null;
            }

            return new GeneralResult(string.Format("{0} Trigger Function Range: ",pin.GetName()), 0);
        }
    }
}
