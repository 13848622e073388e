using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    /// <summary>
    /// True when the first pin of the given type in the bin file has the given IO mode.
    /// </summary>
    internal class OnPinIo : IRuleCondition
    {
        private readonly PinType _pin;
        private readonly PinIoModeType _io;

        public OnPinIo(PinType pin, PinIoModeType io)
        {
            _pin = pin;
            _io = io;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var pins = binfile.GetPins().Where(p => p.GetPinType() == _pin);
            // If the bin file has no pin of that type, the condition is false.
            if (!pins.Any())
            {
                return false;
            }

            // The 'as' cast gives null when the pin's IO mode has another result type, and the
            // condition is then false.
            if ((pins.First().GetOption(OptionItem.IOMode) as Result<PinIoModeType>)?.Value == _io)
            {
                return true;
            }
            return false;
        }
    }
}
