/*
 * A conditional step that, when the PlayM option is configured, emits an M_QCI_JmpMidPause jump to
 * its true path and then lets the base class add the false-path code. Validation runs the base
 * checks first and then reports CommandRequiresOption if no PlayM configuration is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepConditionalPauseM : StepConditionalBase
    {
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var opts = provider.GetService<IOptionService>();

            var pcMgr = provider.GetService<IProgramConfig>();

            if (!pcMgr.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId.CommandRequiresOption, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection col = new NyasmCodeCollection();

            NyasmCommand trueCmd;

            var pathParams = PathUtils.ConvertToPathParameter(provider, this.TruePath.Text);

            // FBG is always the first argument, followed by whatever path parameters the path
            // utility derives from TruePath's text.
            trueCmd = new NyasmCommand("M_QCI_JmpMidPause", new INyasmExpression[] { FBG }.Concat(pathParams).ToArray());

            col.AddCode(trueCmd);

            // The false-path code goes into the same collection after the jump, so it follows the
            // jump in the emitted order.
            codegenFalsePath(col, provider);

            return col;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new PathType[] { PathType.FG, PathType.BG1, PathType.BG2, PathType.PPP, PathType.PPX, PathType.Track }; }
        }
    }
}
