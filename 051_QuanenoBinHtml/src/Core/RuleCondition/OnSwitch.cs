/*
 * True when the target row's switch option is a Result<SwitchType> equal to the wanted setting.
 * Unlike OnBinfileSwitch it reads the target and keeps no cache, so each row is checked anew.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnSwitch : IRuleCondition
    {
        private readonly OptionItem _option;
        private readonly SwitchType _enable;


        public OnSwitch(OptionItem option, SwitchType enable)
        {
            _option = option;
            _enable = enable;

        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(_option) as Result<SwitchType>;
            if (result == null)
            {
                return false;
            }
            if (result.Value == _enable)
            {
                return true;
            }
            return false;
        }
    }
}
