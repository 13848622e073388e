/*
 * When the action frame rate option is set, its value is cast to int, and a value from 4 through
 * 60 inclusive adds a warning at that option's source location; an unset option is skipped.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    using Quaneno.Action;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;

    internal class ActionFrameRateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if(!option.IsOptionSet(OptionId.ActionFrameRate)) { return; }
            var frame_rate = (int)option.GetValue(OptionId.ActionFrameRate);
            if(frame_rate >= 4 && frame_rate <= 60)
            {
                ec.Add(option.GetOptionLocation(OptionId.ActionFrameRate), QCodeWarningId.ACTION_FRAME_RATE_SHOULD_BE_GT_THAN_4);
            }
        }
    }
}
