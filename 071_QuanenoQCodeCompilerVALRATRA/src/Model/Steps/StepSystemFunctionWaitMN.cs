/*
 * Compiles a wait step into M_QCI_WaitMN with FBG as its only parameter. During collection it
 * decides which execution context the step runs in: background 1, background 2, a subroutine's
 * users, or the foreground. For each context it sets that context's WAITM_N config. For each of
 * PLAYV, PLAYM and PLAYA already set in that context, it also sets the matching variant ending in
 * S. Validation only requires a PLAYM composite config.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionWaitMN : StepSystemFunction
    {
        public StepSystemFunctionWaitMN()
        {
        }

        /// <summary>
        /// Only play flags that are already set when this runs get their S variant. A play flag set
        /// later by another step is not upgraded by this call.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();

            // IsBg1 is tested before IsBg2, so if both are true only the BG1 flags are set.
            if (IsBg1)
            {
                config.Set(ConfigId.BG1_WAITM_N);
                // Each of the three checks stands alone. For example, with BG1_PLAYV and BG1_PLAYA
                // set but not BG1_PLAYM, only BG1_PLAYVS and BG1_PLAYAS are added.
                if (config.IsAnySet(ConfigId.BG1_PLAYV))
                    config.Set(ConfigId.BG1_PLAYVS);
                if (config.IsAnySet(ConfigId.BG1_PLAYM))
                    config.Set(ConfigId.BG1_PLAYMS);
                if (config.IsAnySet(ConfigId.BG1_PLAYA))
                    config.Set(ConfigId.BG1_PLAYAS);
            }
            else if(IsBg2)
            {
                config.Set(ConfigId.BG2_WAITM_N);
                if (config.IsAnySet(ConfigId.BG2_PLAYV))
                    config.Set(ConfigId.BG2_PLAYVS);
                if (config.IsAnySet(ConfigId.BG2_PLAYM))
                    config.Set(ConfigId.BG2_PLAYMS);
                if (config.IsAnySet(ConfigId.BG2_PLAYA))
                    config.Set(ConfigId.BG2_PLAYAS);
            }
            else if (FgPath is QCodeSubroutine)
            {
                // In a subroutine, each context flag is checked separately, so one step can update
                // several contexts. For example, a subroutine used in BG1 and FG with only
                // FG_PLAYM set gets BG1_WAITM_N, FG_WAITM_N and FG_PLAYMS.
                QCodeSubroutine sub = FgPath as QCodeSubroutine;
                if (sub.UsedInBg1)
                {
                    config.Set(ConfigId.BG1_WAITM_N);
                    if (config.IsAnySet(ConfigId.BG1_PLAYV))
                        config.Set(ConfigId.BG1_PLAYVS);
                    if (config.IsAnySet(ConfigId.BG1_PLAYM))
                        config.Set(ConfigId.BG1_PLAYMS);
                    if (config.IsAnySet(ConfigId.BG1_PLAYA))
                        config.Set(ConfigId.BG1_PLAYAS);
                }
                if (sub.UsedInBg2)
                {
                    config.Set(ConfigId.BG2_WAITM_N);
                    if (config.IsAnySet(ConfigId.BG2_PLAYV))
                        config.Set(ConfigId.BG2_PLAYVS);
                    if (config.IsAnySet(ConfigId.BG2_PLAYM))
                        config.Set(ConfigId.BG2_PLAYMS);
                    if (config.IsAnySet(ConfigId.BG2_PLAYA))
                        config.Set(ConfigId.BG2_PLAYAS);
                }
                // UsedInFg is checked after both backgrounds, but every matching block runs,
                // whatever the others do.
                if (sub.UsedInFg)
                {
                    config.Set(ConfigId.FG_WAITM_N);
                    if (config.IsAnySet(ConfigId.FG_PLAYV))
                        config.Set(ConfigId.FG_PLAYVS);
                    if (config.IsAnySet(ConfigId.FG_PLAYM))
                        config.Set(ConfigId.FG_PLAYMS);
                    if (config.IsAnySet(ConfigId.FG_PLAYA))
                        config.Set(ConfigId.FG_PLAYAS);
                }
            }
            else
            {
                // This branch is reached when the step is in neither background and its FgPath is
                // not a QCodeSubroutine.
                config.Set(ConfigId.FG_WAITM_N);
                if (config.IsAnySet(ConfigId.FG_PLAYV))
                    config.Set(ConfigId.FG_PLAYVS);
                if (config.IsAnySet(ConfigId.FG_PLAYM))
                    config.Set(ConfigId.FG_PLAYMS);
                if (config.IsAnySet(ConfigId.FG_PLAYA))
                    config.Set(ConfigId.FG_PLAYAS);
            }
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService os = provider.GetService<IOptionService>();
            
            // Checks only the PLAYM composite and adds nothing about the WAITM_N flags set during
            // collection.
            if (!config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // The command carries FBG alone and takes no path or operand parameters.
            return new NyasmCommand(
                "M_QCI_WaitMN",
                FBG
            );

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
