/*
 * Finds the first pin in the bin file whose type matches the configured pin and shows its sink
 * current, appending the high-sink level when present. No matching pin, or no AD2_SINK option,
 * gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny8
{
    class PinDriveSinkCurrentField : AbstractOptionField
    {
        private readonly PinType pin;
        public PinDriveSinkCurrentField(PinType pin)
        {
            this.pin = pin;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            foreach (var item in binfile.GetPins())
            {
                if (item.GetPinType() == pin)
                {
                    return GetCurrentFromPin(item);
                }
            }
            return null;
        }
        /// <summary>
        /// Without AD2_HIGH_SINK the low result is returned as is; with it the text becomes "low /
        /// high" and the result wraps the high option.
        /// </summary>
        IResult GetCurrentFromPin(IPinWarp pinWarp)
        {
            IResult l = pinWarp.GetOption(OptionItem.AD2_SINK);
            if (l == null) return null;
            IResult h = pinWarp.GetOption(OptionItem.AD2_HIGH_SINK);
            if (h == null)
                return l;
            ChangeTextResult text = new ChangeTextResult(l.GetText() + " / " + h.GetText(), h);
            return text;
        }
    }
}
