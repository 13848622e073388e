/*
 * Holds when the bin file's mode switch key option names the pin given at construction; a missing
 * option, or one not of type Result<PinType>, yields false.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class ModeSwKeyIsPin : IRuleCondition
    {
        private readonly PinType _pin;

        public ModeSwKeyIsPin(PinType pin)
        {
            _pin = pin;
        }

        public bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if ((binfile.GetOption(OptionItem.MODE_SW_KEY) as Result<PinType>)?.Value == _pin)
            {
                return true;
            }
            return false;
        }
    }
}
