/*
 * Turns a WaitVN step that has no channel into compiler data: it sets config ids for the paths it
 * runs in and emits M_QCI_WaitVN with FBG and RamPageNoUsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionWaitVN : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider serviceProvider)
        {
            IProgramConfigService pc = serviceProvider.GetService<IProgramConfigService>();

            // ALL_WAITV_N is set on every use. The three path checks are separate ifs, so a step
            // flagged for more than one path sets ids for each.
            pc.Set(ConfigId.ALL_WAITV_N);

            if (IsBg1)
            {
                pc.Set(ConfigId.BG1_WAITV_N);
                // A play id already present for the path (PLAYV, PLAYM or PLAYA) also turns on its
                // S variant. A play whose id is set after this step collects is not upgraded here.
                if (pc.IsAnySet(ConfigId.BG1_PLAYV)) pc.Set(ConfigId.BG1_PLAYVS);
                if (pc.IsAnySet(ConfigId.BG1_PLAYM)) pc.Set(ConfigId.BG1_PLAYMS);
                if (pc.IsAnySet(ConfigId.BG1_PLAYA)) pc.Set(ConfigId.BG1_PLAYAS);
            }

            if (IsBg2)
            {
                pc.Set(ConfigId.BG2_WAITV_N);
                if (pc.IsAnySet(ConfigId.BG2_PLAYV)) pc.Set(ConfigId.BG2_PLAYVS);
                if (pc.IsAnySet(ConfigId.BG2_PLAYM)) pc.Set(ConfigId.BG2_PLAYMS);
                if (pc.IsAnySet(ConfigId.BG2_PLAYA)) pc.Set(ConfigId.BG2_PLAYAS);
            }

            if (IsFg)
            {
                pc.Set(ConfigId.FG_WAITV_N);
                if (pc.IsAnySet(ConfigId.FG_PLAYV)) pc.Set(ConfigId.FG_PLAYVS);
                if (pc.IsAnySet(ConfigId.FG_PLAYM)) pc.Set(ConfigId.FG_PLAYMS);
                if (pc.IsAnySet(ConfigId.FG_PLAYA)) pc.Set(ConfigId.FG_PLAYAS);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            IProgramConfigService pc = serviceProvider.GetService<IProgramConfigService>();

            if (!pc.IsAnySet(new CompositeConfigId[] { default(CompositeConfigId) }))
                ec.Add(Location, QCodeErrorId.COMMAND_REQUIRE, "PlayV");
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // RamPageNoUsed fills the argument slot where WaitVNData puts its channel.
            return new NyasmCommand("M_QCI_WaitVN", FBG, FirmwareApi.RamPageNoUsed);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths { get { return new PathType[] { PathType.EDR, PathType.Up, PathType.Down, PathType.FarGoTo, PathType.FarCall, PathType.Select, PathType.Update, PathType.Jump }; } }
    }
}
