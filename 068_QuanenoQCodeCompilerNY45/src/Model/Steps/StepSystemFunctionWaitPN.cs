/*
 * Emits M_QCI_WaitPN with the step's level: BG1, BG2 or foreground. collectInformation records a
 * WaitPN flag for that level in IProgramConfig. validate reports ErrUnsupportedChip for QCI33, and
 * otherwise reports ErrMissingFunction unless some PWMOut flag is set.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionWaitPN : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();


            if (IsBg1)
            {
                pc.hasBg1WaitPN = true;
            }
            else if (IsBg2)
            {
                pc.hasBg2WaitPN = true;
            }
            else
            {
                pc.hasFgWaitPN = true;
            }
        }

        /// <summary>
        /// The check reads the PWMOut flags set by PWMOut steps at any level, not the WaitPN flags
        /// this step sets, so a PWMOut step must have had its collectInformation run first.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {

            var os = provider.GetService<IOptionService>();

            if (os.ChipGroup == ChipGroup.QCI33)
            {
                ec.Add(this.Location, QCodeErrorId.ErrUnsupportedChip);
                return;
            }
            var pc = provider.GetService<IProgramConfig>();
            if (!(pc.hasFgPwmOut || pc.hasBg1PwmOut || pc.hasBg2PwmOut))
            {
                ec.Add(this.Location, QCodeErrorId.ErrMissingFunction, "PWMOut");
            }
        }

        /// <summary>
        /// The level is chosen in the same BG1, BG2, foreground order used by collectInformation,
        /// so the emitted level matches the flag that was recorded.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            INyasmExpression level = null;
            if (IsBg1)
            {
                level = FirmwareApi.BG1;
            }
            else if (IsBg2)
            {
                level = FirmwareApi.BG2;
            }
            else
            {
                level = FirmwareApi.FG;
            }
            return new NyasmCommand("M_QCI_WaitPN", level);
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.IntFall,
                                PathType.IntRise,
                                PathType.IntHigh,
                                PathType.IntLow,
                                PathType.IntRise2Low,
                                PathType.StartUp
        };
    }
}
