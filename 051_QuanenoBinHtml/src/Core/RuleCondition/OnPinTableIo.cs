/*
 * True when the target's IO mode option equals the given mode.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnPinTableIo : IRuleCondition
    {
        private readonly PinIoModeType _io;

        public OnPinTableIo(PinIoModeType io)
        {
            _io = io;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // The direct cast accepts null, which gives false, but any non-null result must be a
            // Result<PinIoModeType> or the cast throws InvalidCastException.
            var result = (Result<PinIoModeType>)target.GetOption(OptionItem.IOMode);
            if (result == null)
            {
                return false;
            }

            if (result.Value == _io)
            {
                return true;
            }

            return false;
        }
    }
}
