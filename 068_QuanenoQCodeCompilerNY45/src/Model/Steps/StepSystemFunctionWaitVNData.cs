/*
 * Handles WaitVN with an optional channel operand. It records which path runs the wait and which
 * channel it names, checks the channel, and emits a BG1, BG2 or FG WaitVN command carrying that
 * channel. Unlike the plain WaitVN step, it sets neither hasAllWaitVN nor any Play S flags, and
 * its codegen has no chip-specific form.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionWaitVNData : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionWaitVNData()
        {

        }

        /// <summary>
        /// Optional. When null, the emitted operand is 4 and no ChNUsed flag is set.
        /// </summary>
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var pconfig = provider.GetService< IProgramConfig>();

            if (IsBg1)
            {
                pconfig.hasBg1WaitVN = true;
            }
            else if (IsBg2)
            {
                pconfig.hasBg2WaitVN = true;
            }
            else if (FgPath is QCodeSubroutine)
            {
                QCodeSubroutine sub = (FgPath as QCodeSubroutine);

                // Each path that uses the subroutine is marked on its own, so several flags can be
                // set at once.
                if (sub.UsedInBg1) pconfig.hasBg1WaitVN = true;
                if (sub.UsedInBg2) pconfig.hasBg2WaitVN = true;
                if (sub.UsedInFg) pconfig.hasFgWaitVN = true;
            }
            else
            {
                pconfig.hasFgWaitVN = true;
            }


            if (Channel != null)
            {
                // Values outside 0 to 3 set no channel flag; validate's range rule reports them.
                switch (Channel.NumberValue)
                {
                    case 0:
                        pconfig.Ch0Used = true;
                        break;
                    case 1:
                        pconfig.Ch1Used = true;
                        break;
                    case 2:
                        pconfig.Ch2Used = true;
                        break;
                    case 3:
                        pconfig.Ch3Used = true;
                        break;
                }
            }

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var oconfig = provider.GetService<IOptionService>();

            // This error is added even when Channel is null. There is no return after it, so a bad
            // channel on these chips also gets a second error from the range check below.
            if ( oconfig.ChipFamily == ChipFamily.Tspoon2 || oconfig.ChipGroup == ChipGroup.N64  )
            {
                ec.Add(Location, QCodeErrorId.E_N64_NOT_SUPPORT_CHANNEL_FOR_WAITVN);
            }

            if (Channel != null)
            {
                var r = ParameterRules.Apply(
                    ParameterRules.IsChannel(new int[] { 0, 1, 2, 3 },"0 ~ 3")
                    , Channel);

                r.PopulateTo(ec);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
 	        // Example: Channel 3 on Bg2 emits BG2_WaitVN 3, and no Channel emits BG2_WaitVN 4.
 	        // Unlike WaitVN there is no chip branch here; the Tspoon2/N64 case is only reported by
 	        // validate.
 	        int channel = 4;
            if (Channel != null)
            {
                channel = Channel.NumberValue;
            }

            if (IsBg1)
            {
                return new NyasmCommand("BG1_WaitVN", CodegenHelper.AsExpression(channel));
            }
            else if (IsBg2)
            {
                return new NyasmCommand("BG2_WaitVN", CodegenHelper.AsExpression(channel));
            }
            else
            {
                return new NyasmCommand("FG_WaitVN", CodegenHelper.AsExpression(channel));
            }
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            // Bg1 and Bg2 are the paths this step reports as forbidden.
            get { return new PathType[] { PathType.Bg1, PathType.Bg2 }; }
        }
    }
}
