/*
 * Compiles a conditional step that emits one jump command tied to the PWM pause state. The true
 * path is passed as the command's parameters, and the false path is generated after it. Validation
 * reports an error when no PWMOUT composite config is set, then hands over to the base class. Code
 * generation reads TruePath.Text, so the true path must be set before codegen runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Tests PausePWM to see if playing or not and executes the appropriate sub function
    /// </summary>
    class StepConditionalPausePwm : StepConditionalBase
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
        }

        /// <summary>
        /// Adds a ConfigRequired error naming PWMOut when no PWMOUT config is set. It does not
        /// return early, so base.validate still runs and can add its own errors.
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
            // The parameter array is FBG first, followed by whatever ConvertToPathParameter
            // produces from the true path's text.
            collection.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpPwmPause",
                    new INyasmExpression[] { FBG }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray()
                )
            );
            // The false path is given the same collection after the jump has been added, so its
            // code comes after the jump in the returned collection.
            codegenFalsePath(collection, provider);
            return collection;
        }

        /// <summary>
        /// Overrides the base list with six event path types in which this step is not allowed.
        /// </summary>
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
