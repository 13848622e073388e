/*
 * Conditional step that branches on whether a melody is playing. Validation adds a PlayM
 * configuration requirement on top of the base conditional checks. Code generation emits one
 * M_QCI_JmpMidPlay jump to the true-path label, then appends whatever the base emits for the false
 * path.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepConditionalMelody : StepConditionalBase
    {
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var c = provider.GetService<IProgramConfigService>();
            // If no PlayM configuration is set, REQUIRED_CONFIG is reported against this step's
            // location, and any base errors still stand.
            if(!c.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.REQUIRED_CONFIG, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var c = new NyasmCodeCollection();
            c.AddCode(new NyasmCommand("M_QCI_JmpMidPlay",
                new NyasmExpressionCollection()
                .Add(FBG)
                .Add(TruePathLabel(provider, TruePath.Text))));
            // The jump comes first, so the false-path code is reached only when the jump is not
            // taken.
            codegenFalsePath(c, provider);
            return c;
        }

        /// <summary>
        /// This step is refused in these eight path kinds, which include macros, subroutine calls
        /// and QCode sentences.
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
