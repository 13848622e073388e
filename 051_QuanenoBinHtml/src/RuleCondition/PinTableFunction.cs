/*
 * Splits pins into the function pin and all others for a pin table. On its first call it reads a
 * switch option and, when that is set to FUNCTION, a key option naming the function pin; the
 * outcome stays in fields, so later calls with another bin file reuse the first file's answer. For
 * a pin target the condition holds when the pin's being the function pin matches the ispin flag.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class PinTableFunction : AbstractRuleCondition
    {
        private readonly OptionItem _selectOption;
        private readonly OptionItem _keyOption;
        private readonly bool _isFuncPin;
        private bool _evaluated;

        private PinType _funcPin;
        private bool _funcEnable;

        public PinTableFunction(OptionItem selectOption, OptionItem keyOption, bool ispin)
        {
            _selectOption = selectOption;
            _keyOption = keyOption;
            _isFuncPin = ispin;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if (!_evaluated)
            {
                _evaluated = true;
                GetFuncPin(binfile);
            }
           
            IPinWarp pinTarget = target as IPinWarp;

            if (pinTarget == null)
            {
                return false;
            }

            // With no function pin found, no pin counts as the function pin, so only the
            // non-function variant (ispin false) holds.
            if (!_funcEnable)
            {
                return !_isFuncPin;
            }
            return (_funcPin == pinTarget.GetPinType()) == _isFuncPin;
        }
        /// <summary>
        /// 获得功能pin类型
        /// </summary>
        private void GetFuncPin(IBinFileWrap binfile)
        {
            ITypeResult<SwitchType> switchType = binfile.GetOption(_selectOption) as ITypeResult<SwitchType>;
            if(switchType!=null)
            {
                if(switchType.Value== SwitchType.FUNCTION)
                {
                    ITypeResult<PinType> pinType = binfile.GetOption(_keyOption) as ITypeResult<PinType>;
                    if(pinType!=null)
                    {
                        _funcEnable = true;
                        _funcPin = pinType.Value;
                    }
                }
            }
        }
    }
}
