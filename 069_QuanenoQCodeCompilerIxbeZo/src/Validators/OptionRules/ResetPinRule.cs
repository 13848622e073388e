/*
 * Reports a ResetPinPolarity option that is present but holds a null value, at the option's
 * location, with Disable named as the supported value. An unset option passes.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    internal class ResetPinRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.ResetPinPolarity))
            {
                return;
            }
            if (null == option.GetValue(OptionId.ResetPinPolarity))
            {
                ec.Add(option.GetOptionLocation(OptionId.ResetPinPolarity),
                    QCodeErrorId.OPTION_ONLY_SUPPORTVAL,
                    OptionId.ResetPinPolarity.QcText(),
                    "Disable");
            }
        }
    }
}
