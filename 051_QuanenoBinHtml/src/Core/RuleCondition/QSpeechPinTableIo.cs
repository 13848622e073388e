/*
 * The same IO mode check as OnPinTableIo, but on the target's QSpeechPin00IOMode option.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class QSpeechPinTableIo : IRuleCondition
    {
        private readonly PinIoModeType _io;

        public QSpeechPinTableIo(PinIoModeType io)
        {
            _io = io;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // A null option gives false; any other result must be a Result<PinIoModeType> for the
            // direct cast to succeed.
            var result = (Result<PinIoModeType>)target.GetOption(OptionItem.QSpeechPin00IOMode);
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
