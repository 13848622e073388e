/*
 * Emits the M_QCI_PausePWM command with no arguments. Validation first rejects ICVL chip groups
 * and programs where none of FG, BG1 or BG2 has a PWMOut callback. The step collects no
 * information and is barred from the menu fill-value paths and built-in functions.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    // No more options
    internal class StepSystemFunctionPausePWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // Returning after the ICVL error keeps this step from also reporting a missing
            // callback.
            if (optionService.ChipGroup == ChipGroup.ICVL)
            {
                ec.Add(Location, QCodeErrorId.PWM_NOT_SUPPORT);
                return;
            }

            var config = provider.GetService<IProgramConfig>();
            // Passing needs only one of the three PWM output flags, as set in the shared config
            // before validation.
            if (!config.hasFgPwmOut && !config.hasBg1PwmOut && !config.hasBg2PwmOut)
            {
                ec.Add(Location, QCodeErrorId.NOT_CALLBACK, "PWMOut");
            }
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

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PausePWM");
        }
    }
}
