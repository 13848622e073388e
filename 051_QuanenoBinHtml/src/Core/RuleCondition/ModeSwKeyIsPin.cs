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
            // A missing option or a result of another type returns false.
            var option = binfile.GetOption(OptionItem.ModSwKey);
            if (!(option is Result<PinType>))
            {
                return false;
            }
            var pinResult = ((Result<PinType>) option);
            if (pinResult.Value == _pin)
            {
                return true;
            }
            return false;
        }
    }
}
