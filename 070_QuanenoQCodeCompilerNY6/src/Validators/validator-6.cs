/*
 * Holds two option rules. RapidOffRule reports rapid-off wake settings used without rapid-off
 * switched on, and checks their numeric ranges. RfcValidateRule requires the three RFC options to
 * be set together once any one of them is set.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class RapidOffRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // Any RapidOff value other than On turns each set wake option into a dependence error
            // naming RapidOff.
            if (!OptionSwitch.On.Equals(option.GetValue(OptionId.RapidOff)))
            {
                if (option.IsOptionSet(OptionId.RapidOffWake))
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOffWake), QCodeErrorId.OptionDependence, new object[]
                    {
                        OptionId.RapidOff.QcText()
                    });
                }
                if (option.IsOptionSet(OptionId.RapidOffWakeTryCount))
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOffWakeTryCount), QCodeErrorId.OptionDependence, new object[]
                    {
                        OptionId.RapidOff.QcText()
                    });
                }
            }
            // Range checks run independently of the dependence checks above, so a wake value of 0
            // with RapidOff off gets both a dependence error and a range error. The wake value
            // must lie in 1 to 255.
            if (option.IsOptionSet(OptionId.RapidOffWake))
            {
                int wakeValue = (int)option.GetValue(OptionId.RapidOffWake);
                if (wakeValue < 1 || wakeValue > 255)
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOffWake), QCodeErrorId.OptionValueRange, new object[]
                    {
                        "1 ~ 255"
                    });
                }
            }
            // The try count must lie in 1 to 10: 11 is rejected and 10 passes.
            if (option.IsOptionSet(OptionId.RapidOffWakeTryCount))
            {
                int tryCount = (int)option.GetValue(OptionId.RapidOffWakeTryCount);
                if (tryCount < 1 || tryCount > 10)
                {
                    ec.Add(option.GetOptionLocation(OptionId.RapidOffWakeTryCount), QCodeErrorId.OptionValueRange, new object[]
                    {
                        "1 ~ 10"
                    });
                }
            }
        }
    }

    internal class RfcValidateRule : IOptionValidateRule
    {
        public RfcValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            OptionId[] required = new OptionId[]
            {
                OptionId.RFC_SYNC, OptionId.RFC_FRM_LEN, OptionId.RFC_BIT_CNT
            };
            // Nothing is added when all three options are unset or all three are set. Example:
            // with only RFC_SYNC set, two OptionMissed errors are added, for RFC_FRM_LEN and
            // RFC_BIT_CNT.
            if (required.Any((OptionId o) => option.IsOptionSet(o)))
            {
                // The program is resolved from the provider only when a check is needed. The
                // errors point at the option section because the missing options have no location
                // of their own.
                var program = provider.GetService<QCodeProgram>();
                foreach (var missing in required.Where((OptionId o) => !option.IsOptionSet(o)))
                {
                    ec.Add(program.GetSectionLocation(SectionId.Option), QCodeErrorId.OptionMissed, new object[]
                    {
                        missing.QcText()
                    });
                }
            }
        }

        private IServiceProvider provider;
    }
}
