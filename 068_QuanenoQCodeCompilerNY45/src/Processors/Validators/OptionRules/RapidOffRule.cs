/*
 * Validates the rapid-off options by chip family. On NY4 each of the three options that is set is
 * reported as not needed. Every other family gets the NY5 rules: thresholds need the digital
 * filter On and must fall within fixed inclusive ranges.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using System;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    class RapidOffRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // Any family other than NY4 takes the NY5 path.
            if (option.ChipFamily == ChipFamily.NY4)
            {
                validateNy4(ec, option);
            }
            else
            {
                validateNy5(ec, option);
            }

        }

        private void validateNy4(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.RapidOff_DigitalFilterStatus))
            {
                //ERR_055_NoNeedToSetOption
                ec.Add(option.GetOptionLocation(OptionId.RapidOff_DigitalFilterStatus),
                    QCodeErrorId.ERR_055_NoNeedToSetOption,
                    OptionId.RapidOff_DigitalFilterStatus.QcText());
            }

            if (option.IsOptionSet(OptionId.RapidOff_Threshold))
            {
                //ERR_055_NoNeedToSetOption
                ec.Add(option.GetOptionLocation(OptionId.RapidOff_Threshold),
                    QCodeErrorId.ERR_055_NoNeedToSetOption,
                    OptionId.RapidOff_Threshold.QcText());
            }

            if (option.IsOptionSet(OptionId.RapidOff_OffThreshold))
            {
                //ERR_055_NoNeedToSetOption
                ec.Add(option.GetOptionLocation(OptionId.RapidOff_OffThreshold),
                    QCodeErrorId.ERR_055_NoNeedToSetOption,
                    OptionId.RapidOff_OffThreshold.QcText());
            }
        }
        private void validateNy5(IErrorCollect ec, QCodeOption option)
        {
            // OptionSwitch.On.Equals is false for null and for any value other than On, so a
            // filter status that is Off or gives null counts as not On.
            if (!OptionSwitch.On.Equals(option.GetValue(OptionId.RapidOff_DigitalFilterStatus)))
            {
                if (option.IsOptionSet(OptionId.RapidOff_Threshold))
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOff_Threshold),
                        QCodeErrorId.ERR_359_NeedSettingAsMasterOptionOn,
                        OptionId.RapidOff_DigitalFilterStatus.QcText());
                }

                if (option.IsOptionSet(OptionId.RapidOff_OffThreshold))
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOff_OffThreshold),
                        QCodeErrorId.ERR_359_NeedSettingAsMasterOptionOn,
                        OptionId.RapidOff_DigitalFilterStatus.QcText());
                }
            }

            // The range checks run whatever the filter status, so a threshold set with the filter
            // not On and out of range gets both ERR_359 and ERR_056. Bounds are inclusive: 1 and
            // 255 pass, 0 and 256 fail.
            if (option.IsOptionSet(OptionId.RapidOff_Threshold))
            {
                var value = (int) option.GetValue(OptionId.RapidOff_Threshold);
                if (value < 1 || value > 255)
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOff_Threshold),
                        QCodeErrorId.ERR_056_ExceedValidBound,
                        "1 ~ 255");
                }
            }

            if (option.IsOptionSet(OptionId.RapidOff_OffThreshold))
            {
                var value = (int) option.GetValue(OptionId.RapidOff_OffThreshold);
                // 1 to 10 inclusive; for example 10 passes and 11 fails.
                if (value < 1 || value > 10)
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOff_OffThreshold),
                        QCodeErrorId.ERR_056_ExceedValidBound,
                        "1 ~ 10");
                }
            }
        }

    }
}
