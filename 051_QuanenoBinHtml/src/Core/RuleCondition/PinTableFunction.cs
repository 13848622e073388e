/*
 * Splits pin table rows into the function pin and the other pins. On first use it reads once from
 * the bin file whether the select switch is enabled and which pin the key option names, and later
 * calls reuse that. With isFuncPin true it matches only the named pin. With false it matches every
 * other pin, or every pin when the function is off.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class PinTableFunction : IRuleCondition
    {
        private readonly OptionItem _selectOption;
        private readonly OptionItem _keyOption;
        private readonly bool _isFuncPin;
        private PinType _funcPin;
        private bool _funcEnable;
        private bool _evaluated;

        public PinTableFunction(OptionItem selectOption,OptionItem keyOption, bool ispin)
        {
            _selectOption = selectOption;
            _keyOption = keyOption;
            _isFuncPin = ispin;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            if (!_evaluated)
            {
                _evaluated = true;
                GetFuncPin(binfile);
            }

            IPinWarp pin = target as IPinWarp;
            if (pin == null)
            {
                return false;
            }

            // When the function is disabled or the key is missing, no pin is the function pin, so
            // only the non-function query returns true.
            if (!_funcEnable)
            {
                return !_isFuncPin;
            }

            // For example, with key Do2 and isFuncPin false, the result is false for Do2 and true
            // for Do1. Targets that are not pins were already rejected above.
            return (_funcPin == pin.GetPinType()) == _isFuncPin;
        }

        private void GetFuncPin(IBinFileWarp binfile)
        {
            var swResult = binfile.GetOption(_selectOption) as ITypeResult<SwitchType>;

            if (swResult != null && swResult.Value == SwitchType.Enable)
            {
                var selectResult = binfile.GetOption(_keyOption) as ITypeResult<PinType>;
                if (selectResult != null)
                {
                    _funcEnable = true;
                    _funcPin = selectResult.Value;
                }
            }
        }
    }
}
