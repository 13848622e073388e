/*
 * Compiles a WaitMN step and, while gathering information, records which execution context it runs
 * in. That context is BG1, BG2, every context a subroutine is used from, or FG otherwise. For each
 * one it sets that context's WAITM_N flag and turns any PLAYV, PLAYM or PLAYA flag already set
 * there into its S counterpart. Validation rejects the step inside interrupts and requires some
 * PlayM configuration, and codegen emits M_QCI_WaitMN with FBG.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using System;
    using System.Collections.Generic;

    class StepSystemFunctionWaitMN : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider serviceProvider)
        {
            var programConfigService = serviceProvider.GetService<IProgramConfigService>();

            // Branch order matters: IsBg1 is tested before IsBg2, and both before the subroutine
            // check, so a step flagged for BG1 never reaches the other branches.
            if (this.IsBg1)
            {
                programConfigService.Set(ConfigId.BG1_WAITM_N);

                // Only PLAY flags set before this call are upgraded; a play step whose information
                // is gathered after this one does not get its S flag set here. The same holds in
                // every branch below.
                if (programConfigService.IsAnySet(ConfigId.BG1_PLAYV))
                {
                    programConfigService.Set(ConfigId.BG1_PLAYVS);
                }

                if (programConfigService.IsAnySet(ConfigId.BG1_PLAYM))
                {
                    programConfigService.Set(ConfigId.BG1_PLAYMS);
                }

                if (programConfigService.IsAnySet(ConfigId.BG1_PLAYA))
                {
                    programConfigService.Set(ConfigId.BG1_PLAYAS);
                }
            }
            else if (this.IsBg2)
            {
                programConfigService.Set(ConfigId.BG2_WAITM_N);

                if (programConfigService.IsAnySet(ConfigId.BG2_PLAYV))
                {
                    programConfigService.Set(ConfigId.BG2_PLAYVS);
                }

                if (programConfigService.IsAnySet(ConfigId.BG2_PLAYM))
                {
                    programConfigService.Set(ConfigId.BG2_PLAYMS);
                }

                if (programConfigService.IsAnySet(ConfigId.BG2_PLAYA))
                {
                    programConfigService.Set(ConfigId.BG2_PLAYAS);
                }
            }
            else if (this.FgPath is Model.Paths.QCodeSubroutine)
            {
                var subRoutine = this.FgPath as Model.Paths.QCodeSubroutine;

                if (subRoutine.UsedInBg1)
                {
                    programConfigService.Set(ConfigId.BG1_WAITM_N);

                    if (programConfigService.IsAnySet(ConfigId.BG1_PLAYV))
                    {
                        programConfigService.Set(ConfigId.BG1_PLAYVS);
                    }

                    if (programConfigService.IsAnySet(ConfigId.BG1_PLAYM))
                    {
                        programConfigService.Set(ConfigId.BG1_PLAYMS);
                    }

                    if (programConfigService.IsAnySet(ConfigId.BG1_PLAYA))
                    {
                        programConfigService.Set(ConfigId.BG1_PLAYAS);
                    }
                }

                if (subRoutine.UsedInBg2)
                {
                    programConfigService.Set(ConfigId.BG2_WAITM_N);

                    if (programConfigService.IsAnySet(ConfigId.BG2_PLAYV))
                    {
                        programConfigService.Set(ConfigId.BG2_PLAYVS);
                    }

                    if (programConfigService.IsAnySet(ConfigId.BG2_PLAYM))
                    {
                        programConfigService.Set(ConfigId.BG2_PLAYMS);
                    }

                    if (programConfigService.IsAnySet(ConfigId.BG2_PLAYA))
                    {
                        programConfigService.Set(ConfigId.BG2_PLAYAS);
                    }
                }

                if (subRoutine.UsedInFg)
                {
                    programConfigService.Set(ConfigId.FG_WAITM_N);

                    if (programConfigService.IsAnySet(ConfigId.FG_PLAYV))
                    {
                        programConfigService.Set(ConfigId.FG_PLAYVS);
                    }

                    if (programConfigService.IsAnySet(ConfigId.FG_PLAYM))
                    {
                        programConfigService.Set(ConfigId.FG_PLAYMS);
                    }

                    if (programConfigService.IsAnySet(ConfigId.FG_PLAYA))
                    {
                        programConfigService.Set(ConfigId.FG_PLAYAS);
                    }
                }
            }
            else
            {
                programConfigService.Set(ConfigId.FG_WAITM_N);

                if (programConfigService.IsAnySet(ConfigId.FG_PLAYV))
                {
                    programConfigService.Set(ConfigId.FG_PLAYVS);
                }

                if (programConfigService.IsAnySet(ConfigId.FG_PLAYM))
                {
                    programConfigService.Set(ConfigId.FG_PLAYMS);
                }

                if (programConfigService.IsAnySet(ConfigId.FG_PLAYA))
                {
                    programConfigService.Set(ConfigId.FG_PLAYAS);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            var programConfigService = serviceProvider.GetService<IProgramConfigService>();

            // Reports _203 naming WaitMN when the step sits in an interrupt; the PlayM check below
            // still runs, so both errors can appear together.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId._203, "WaitMN");
            }

            if (!programConfigService.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // FBG is the command's single operand.
            NyasmCommand command = new NyasmCommand(
                "M_QCI_WaitMN",
                this.FBG);
            return command;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.OSD,
                    PathType.FRAMEOSD, 
                    PathType.HLINEOSD,
                    PathType.FLICKEROSD,
                    PathType.CYCLICOSD,
                    PathType.FG_TIMERB_INT, 
                    PathType.LOUDNESS_FRONT_SERVICE };
            }
        }
    }
}
