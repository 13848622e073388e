/*
 * Checks whether a bin file switch option holds the wanted SwitchType, and works out the answer
 * only once.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnBinfileSwitch : IRuleCondition
    {
        private readonly OptionItem _option;
        private readonly SwitchType _enable;
        /// <summary>
        /// Null until the first call; after that the stored answer is returned whatever target or
        /// bin file is passed.
        /// </summary>
        private bool? result;

        public OnBinfileSwitch(OptionItem option, SwitchType enable)
        {
            _option = option;
            _enable = enable;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            if (!result.HasValue)
            {
                result = Evaluate(target, binfile);
            }
            return result.Value;
        }

        private bool Evaluate(IGetOptionable target, IBinFileWarp binfile)
        {
            // A missing option, or one that is not a Result<SwitchType>, gives false.
            var resultSw = binfile.GetOption(_option) as Result<SwitchType>;
            if (resultSw == null)
            {
                return false;
            }
            if (resultSw.Value == _enable)
            {
                return true;
            }
            return false;
        }
    }
}
