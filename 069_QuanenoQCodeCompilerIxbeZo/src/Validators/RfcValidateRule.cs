/*
 * Requires the RF, RF_MODE and RF_ACTION options to be set together: if any one is set, each
 * missing one is reported at the option section location, so RF alone gives two errors.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class RfcValidateRule : IOptionValidateRule
    {
        IServiceProvider provider;

        public RfcValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            OptionId[] ids = new[] { OptionId.QOP_RF, OptionId.QOP_RF_MODE, OptionId.QOP_RF_ACTION };
            if (ids.Any(o => option.IsOptionSet(o)))
            {
                var sec = provider.GetService<QCodeProgram>();
                // Nothing is reported when none of the three is set.
                foreach (var none in ids.Where(o => !option.IsOptionSet(o)))
                {
                    ec.Add(sec.GetSectionLocation(SectionId.Option), QCodeErrorId.OptionRequired_E, none.QcText());
                }
            }
        }
    }
}
