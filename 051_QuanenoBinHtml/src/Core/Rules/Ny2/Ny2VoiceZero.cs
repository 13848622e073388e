/*
 * Rule condition that holds only when the target has a VoiceNumber option whose value is 0. A
 * missing option counts as false.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Core.Rules.Ny2
{
    class Ny2VoiceZero : IRuleCondition
    {
        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(OptionItem.VoiceNumber);
            if (result == null)
            {
                return false;
            }
            if (result.GetValue() == 0)
            {
                return true;
            }
            return false;
        }
    }
}
