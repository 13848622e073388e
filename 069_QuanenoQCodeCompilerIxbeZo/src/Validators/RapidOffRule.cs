/*
 * Checks the two rapid-off count options: both require RAPID_OFF to be On, and their values must
 * lie in 1 to 255 and 1 to 10.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class RapidOffRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // An unset RAPID_OFF and any value other than On both count as off here.
            if (!OptionSwitch.On.Equals(option.GetValue(OptionId.QOP_RAPID_OFF)))
            {
                if (option.IsOptionSet(OptionId.QOP_RAPID_OFF_SHLD_CNT))
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_RAPID_OFF_SHLD_CNT), QCodeErrorId.OptionRequiresAnotherOption_E, OptionId.QOP_RAPID_OFF.QcText());
                }
                if (option.IsOptionSet(OptionId.QOP_RAPID_OFF_LVL_CNT))
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_RAPID_OFF_LVL_CNT), QCodeErrorId.OptionRequiresAnotherOption_E, OptionId.QOP_RAPID_OFF.QcText());
                }
            }
            // Ranges are checked whether or not RAPID_OFF is On, so SHLD_CNT set to 0 with rapid
            // off unset gets both a requirement error and a range error.
            if (option.IsOptionSet(OptionId.QOP_RAPID_OFF_SHLD_CNT))
            {
                int value = (int)option.GetValue(OptionId.QOP_RAPID_OFF_SHLD_CNT);
                if (value < 1 || value > 255)
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_RAPID_OFF_SHLD_CNT), QCodeErrorId.OutOfRange_E, "1 ~ 255");
                }
            }
            if (option.IsOptionSet(OptionId.QOP_RAPID_OFF_LVL_CNT))
            {
                int value = (int)option.GetValue(OptionId.QOP_RAPID_OFF_LVL_CNT);
                // LVL_CNT accepts 1 through 10 inclusive; 11 is reported.
                if (value < 1 || value > 10)
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_RAPID_OFF_LVL_CNT), QCodeErrorId.OutOfRange_E, "1 ~ 10");
                }
            }
        }
    }
}
