/*
 * Builds the trigger option cell for one fixed pin. It finds the pin of the configured type among
 * the bin file's pins and hands it to an AnyPinOption built over three trigger option items, so
 * the value comes from that pin and not from the target passed in.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.Bin.Html.OptionFields.Mode2nd
{
    internal class Mode2NdTriggerOption : AbstractOptionField
    {
        /// <summary>
        /// Option items handed to AnyPinOption for every instance. It is shared and static, so
        /// changing it affects all pins.
        /// </summary>
        private static readonly OptionItem[] ops =
            {OptionItem.OK, OptionItem.OKY, OptionItem.OKL};

        private readonly PinType _pin;
        
        public Mode2NdTriggerOption(PinType pin)
        {
            _pin = pin;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // First() throws InvalidOperationException when no pin has the configured type, so the
            // bin file must contain that pin.
            var pin = binfile.GetPins().First(p => p.GetPinType() == _pin);
            return new AnyPinOption(ops).GetOption(pin, binfile);
        }
    }
}
