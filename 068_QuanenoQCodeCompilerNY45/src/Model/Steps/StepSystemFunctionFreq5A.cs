/*
 * Checks and emits a single frequency command with no channel. It accepts only the G82JNS8872
 * group or the F_841AB family, which is the inverse of the per-channel frequency step's chip test.
 * validate adds errors for other chips and for values outside 4 to 44.1 but records nothing in the
 * program config, and codegen writes one FREQ command.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionFreq5A : StepSystemFunction, IUsageRestrictedStep
    {
        public Single Freq { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            // The error needs both tests to fail, so matching either the group or the family is
            // enough.
            if (opt.ChipGroup != ChipGroup.G82JNS8872 &&
                    opt.ChipFamily != ChipFamily.F_841AB)
            {
                ec.Add(Location, QCodeErrorId.ERROR_GENERATE_ONLY_FOR_822NS_882C);
            }
            // Both errors can be reported together; there is no early return.
            if ( Freq > 44.1F || Freq < 4F )
            {
                ec.Add(Location, QCodeErrorId.FREQ_OUT_OF_RANGE);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            int word = 0;
            // Example: 8 becomes 8000 before conversion.
            word = Utility.convertSampleRate(Freq * 1000);
            if (opt.ChipFamily == ChipFamily.F_841AB)
            {
                word = Utility.convertSampleRate(Freq * 1000);
            }
            return new NyasmCommand("FREQ", word.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] { PathType.Interrupt, PathType.IQ };
            }
        }
    }
}
