/*
 * Conditional step that branches on the melody pause state. It is checked like the melody-play
 * conditional, with the same PlayM requirement. Its code is a single M_QCI_JmpMidPause jump to the
 * true-path label, followed by the base false-path code.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepConditionalPauseM : StepConditionalBase
    {
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var c = provider.GetService<IProgramConfigService>();
            // The missing-config error is added after the base checks, so both can be reported for
            // the same step.
            if (!c.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.REQUIRED_CONFIG, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var c = new NyasmCodeCollection();
            c.AddCode(new NyasmCommand("M_QCI_JmpMidPause",
                new NyasmExpressionCollection()
                .Add(FBG)
                .Add(TruePathLabel(provider, TruePath.Text))));
            // The false path is appended after the jump, so execution falls into it when the jump
            // does not go to the true label.
            codegenFalsePath(c, provider);
            return c;
        }
        /// <summary>
        /// The step is rejected in the same eight path kinds as the melody-play conditional.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new PathType[]
        {
            PathType.System,
            PathType.Mcode,
            PathType.QCodeInterpolationBlock,
            PathType.Qbank,
            PathType.Macro,
            PathType.CallSubroutine,
            PathType.QCodeSentence,
            PathType.QCodeStandardBlock
        };

    }
}
