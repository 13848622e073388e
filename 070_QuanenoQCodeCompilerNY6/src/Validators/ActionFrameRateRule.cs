/*
 * Emits a warning when the action frame-rate option is set to a value from 4 through 60. An unset
 * option, or any value outside that range, produces nothing.
 */
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY6.Model;
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// 驗證 Action 要升幀
    /// </summary>
    class ActionFrameRateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.ActionFrameRate)) return;

            int val = (int)option.GetValue(OptionId.ActionFrameRate);

            // Both bounds are inclusive: 4 and 60 warn, while 3 and 61 do not.
            if (val >= 4 && val <= 60)
            {
                ec.Add(option.GetOptionLocation(OptionId.ActionFrameRate), QCodeWarningId.RateTakingEffectNeedToBe200Multiple);
            }
        }
    }
}
