/*
 * Reads the three option items below from the first bin-file pin of the configured type, through
 * AnyPinOption. First throws InvalidOperationException when no pin has that type.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.OptionFields.Mode2nd
{
    internal class Mode2NdTriggerOption : AbstractOptionField
    {
        private readonly PinType _pin;

        public Mode2NdTriggerOption(PinType pin)
        {
            _pin = pin;
        }

        /// <summary>
        /// Shared by every instance and handed to a new AnyPinOption on each call.
        /// </summary>
        private static OptionItem[] ops = new OptionItem[] { 
                OptionItem.Mode2ndTrigger,
                OptionItem.Mgo2ndTrigger,
                OptionItem.RtfBaseTrigger
            };
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var pin = binfile.GetPins().First(p => p.GetPinType() == _pin);
            return new AnyPinOption(ops).GetOption(pin, binfile);
        }
    }
}
