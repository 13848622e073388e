/*
 * Compiles a conditional step with the same shape as the pause test, but it emits the
 * M_QCI_JmpPwmPlay jump instead. The true path becomes the jump's parameters and the false path
 * code is appended after it. The PWMOUT config requirement and the forbidden path list match the
 * pause variant. Only the command name differs between the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepConditionalPwmIO : StepConditionalBase
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
        }

        /// <summary>
        /// When PWMOUT is missing, the error is recorded and base.validate still runs, so every
        /// problem is reported in one pass.
        /// </summary>
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            if (!config.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PWMOut");
            }

            base.validate(ec, provider);
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            NyasmCodeCollection collection = new NyasmCodeCollection();
            // FBG leads the parameter list and the converted true-path parameters follow it, in
            // that order.
            collection.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpPwmPlay",
                    new INyasmExpression[] { FBG }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray()
                )
            );
            // Called after AddCode so the false path code follows the jump in the collection.
            codegenFalsePath(collection, provider);
            return collection;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
