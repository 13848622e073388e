/*
 * True when the bin file's mode switch key option is a pin-type result equal to the configured
 * pin. The bin file, not the target, decides, so every row of a table gets the same answer.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class ModeSwKeyIsPin : IRuleCondition
    {
        private readonly PinType _pin;

        public ModeSwKeyIsPin(PinType pin)
        {
            _pin = pin;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // A missing option or a result of another type returns false.
            var pinResult = binfile.GetOption(OptionItem.ModSwKey) as Result<PinType>;
            if (pinResult == null)
            {
                return false;
            }
            if (pinResult.Value == _pin)
            {
                return true;
            }
            return false;
        }
    }
}
