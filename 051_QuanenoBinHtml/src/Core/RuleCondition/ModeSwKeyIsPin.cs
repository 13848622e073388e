using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    /// <summary>
    /// True when the bin file's ModSwKey option names the given pin.
    /// </summary>
    internal class ModeSwKeyIsPin : IRuleCondition
    {
        private readonly PinType _pin;

        public ModeSwKeyIsPin(PinType pin)
        {
            _pin = pin;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // A direct cast is used, so a missing option or a result of another type throws
            // instead of returning false.
            var pinResult = ((Result<PinType>) binfile.GetOption(OptionItem.ModSwKey));
            if (pinResult.Value == _pin)
            {
                return true;
            }
            return false;
        }
    }
}
