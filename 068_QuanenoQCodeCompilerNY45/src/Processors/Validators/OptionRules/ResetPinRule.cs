/*
 * Reports the reset pin option as an unavailable pin, with "Disable" as its value text, when the
 * option is set but the option's ResetPin is null.
 */
using Quaneno.QCode.Compiler.NY45.Model;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    class ResetPinRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.ResetPin_Config))
            {
                if (option.ResetPin == null)
                {
                    //ERR_058_NotAvaiablePin
                    ec.Add(option.GetOptionLocation(OptionId.ResetPin_Config),
                        QCodeErrorId.ERR_058_NotAvaiablePin,
                        OptionId.ResetPin_Config.QcText(),
                        "Disable");
                }
            }
        }
    }
}
