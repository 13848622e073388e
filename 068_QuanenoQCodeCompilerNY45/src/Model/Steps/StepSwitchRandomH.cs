/*
 * A switch step driven by a random value: it calls GET_RANDOM and then loads RPT1 as the index.
 * validate checks the path count against the high nibble of the Random option.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepSwitchRandomH : StepSwitchBase
    {
        protected override bool Over16Paths
        {
            get { return false; }
        }

        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var optionService = provider.GetService<IOptionService>();
            if (optionService.Random == 0)
            {
                ec.Add(Location, QCodeErrorId.QCDE0426);
            }
		    // The high nibble plus one is the number of paths allowed. For Random 0x35 that is 3 +
		    // 1 = 4, so a fifth path reports QCDE0427.
		    if ((optionService.Random >> 4 & 15) + 1 < Paths.Count)
            {
                ec.Add(Location, QCodeErrorId.QCDE0427);
            }
            base.validate(ec, provider);
        }

        protected override INyasmCode renderLoadToAcc(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand("GET_RANDOM"))
                .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression("RPT1")));
        }
    }
}
