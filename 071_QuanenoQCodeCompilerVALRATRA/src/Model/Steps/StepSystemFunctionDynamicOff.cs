/*
 * Compiles a DynamicOff system function into a bare M_QCI_DynamicOff command with no arguments. It
 * collects nothing, and validation only reports CommandRequiresOption when no PlayM configuration
 * is set. The FG, BG1, BG2, PPP, PPX and Track path types are listed as forbidden.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionDynamicOff : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pcMgr = provider.GetService<IProgramConfig>();

            if (!pcMgr.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId.CommandRequiresOption, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DynamicOff");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FG, PathType.BG1, PathType.BG2, PathType.PPP, PathType.PPX, PathType.Track };
            }
        }
    }
}
