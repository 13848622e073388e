/*
 * Returns the ADDCON option of the first bin-file pin whose type matches the configured pin; the
 * target argument is not used, and null comes back when no pin matches.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny8
{
    class PinOutputCurrentLevelField : AbstractOptionField
    {
        private readonly PinType pin;
        public PinOutputCurrentLevelField(PinType pin)
        {
            this.pin = pin;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            foreach (var item in binfile.GetPins())
            {
                if (item.GetPinType() == pin)
                {
                    return item.GetOption(OptionItem.ADDCON);
                }
            }
            return null;
        }
    }
}
