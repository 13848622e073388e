/*
 * Represents a conditional jump on the PWM play state. Validation rejects ICVL chip groups and
 * programs with no PWMOut callback in FG, BG1 or BG2. Code generation emits M_QCI_JmpPwmPlay aimed
 * at the true-path label, followed by the false-path code.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    // No Not
    internal class StepConditionalPwmIO : StepConditionalBase
    {
        /// <summary>
        /// Unlike StepConditionalPausePwm, this override does not call base.collectInformation.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var optionService = provider.GetService<IOptionService>();
            // Returning after the ICVL error means at most one of the two PWM errors is reported
            // for this step.
            if (optionService.ChipGroup == ChipGroup.ICVL)
            {
                ec.Add(Location, QCodeErrorId.PWM_NOT_SUPPORT);
                return;
            }

            var config = provider.GetService<IProgramConfig>();
            // The three output flags are read from the shared config, and one of them suffices.
            if (!config.hasFgPwmOut && !config.hasBg1PwmOut && !config.hasBg2PwmOut)
            {
                ec.Add(Location, QCodeErrorId.NOT_CALLBACK, "PWMOut");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The false-path code is appended directly after the jump command.
            var ret = new NyasmCodeCollection()
                .AddCode(new NyasmCommand("M_QCI_JmpPwmPlay", TruePathLabel(provider, TruePath.Text).AsExpression()))
                .AddCode(codegenFalsePath(provider));
            return ret;
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]{
                    PathType.MENU_FILL_VALUE_DRAW,
                    PathType.MENU_FILL_VALUE_MOUNT,
                    PathType.MENU_FILL_VALUE_UNMOUNT,
                    PathType.MENU_FILL_VALUE_WHEN_INIT,
                    PathType.MENU_FILL_VALUE_WHEN_EXIT,
                    PathType.BUILTIN_FUNCTION };
            }
        }
    }
}
