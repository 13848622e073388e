/*
 * Reports a recommended-frame-rate warning at the action frame rate option's source location when
 * that option is set and its integer value is between 4 and 60 inclusive.
 */
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.Core;

    internal class ActionFrameRateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // Unset options return early, so the value is only read and cast to int when the
            // option was given.
            if (!option.IsOptionSet(OptionId.ACTION_FRAME_RATE))
            {
                return;
            }

            var value = (int)option.GetValue(OptionId.ACTION_FRAME_RATE);
            if(value >= 4 && value <= 60)
            {
                ec.Add(option.Locations[OptionId.ACTION_FRAME_RATE], QCodeWarningId.ActionFrameRateRecommended);
            }
        }
    }
}
