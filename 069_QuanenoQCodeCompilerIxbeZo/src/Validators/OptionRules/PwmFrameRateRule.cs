/*
 * Reports PwmFrameRate and AvoidPwmFrameRateChange as ambiguous when both are set, adding one
 * error at each option's location so that both statements are marked.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    internal class PwmFrameRateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.PwmFrameRate) &&
                option.IsOptionSet(OptionId.AvoidPwmFrameRateChange))
            {
                ec.Add(option.GetOptionLocation(OptionId.PwmFrameRate), QCodeErrorId.PWM_FRAME_RATE_AMBIGUOUS);
                ec.Add(option.GetOptionLocation(OptionId.AvoidPwmFrameRateChange), QCodeErrorId.PWM_FRAME_RATE_AMBIGUOUS);
            }
        }
    }
}
