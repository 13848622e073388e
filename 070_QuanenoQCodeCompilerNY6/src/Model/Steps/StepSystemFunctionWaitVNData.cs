/*
 * Turns a WaitVN step that has a channel into compiler data: collectInformation sets the WAITV_N
 * id for the paths that can run it, validate checks hardware support, the channel and the PlayV
 * requirement, and codegen emits M_QCI_WaitVN with FBG and the channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionWaitVNData : StepSystemFunction, IChannelStep
    {
        public NumberModel Channel { get; set; }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            IProgramConfigService pc = serviceProvider.GetService<IProgramConfigService>();

            // BG1 and BG2 return after setting their own id. A subroutine sets one id for each
            // kind of path it is used in, and any other path falls through to FG. Unlike WaitVN,
            // this sets neither ALL_WAITV_N nor the S-variant play ids.
            if (IsBg1)
            {
                pc.Set(ConfigId.BG1_WAITV_N);
                return;
            }

            if (IsBg2)
            {
                pc.Set(ConfigId.BG2_WAITV_N);
                return;
            }

            if (FgPath is QCodeSubroutine)
            {
                QCodeSubroutine sub = FgPath as QCodeSubroutine;
                if (sub.UsedInBg1)
                    pc.Set(ConfigId.BG1_WAITV_N);
                if (sub.UsedInBg2)
                    pc.Set(ConfigId.BG2_WAITV_N);
                if (sub.UsedInFg)
                    pc.Set(ConfigId.FG_WAITV_N);
                return;
            }

            pc.Set(ConfigId.FG_WAITV_N);
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            IOptionService optService = serviceProvider.GetService<IOptionService>();
            IProgramConfigService pc = serviceProvider.GetService<IProgramConfigService>();

            // When the target body reports the AudioOnly hardware function, FUNC_NOT_SUPPORTED is
            // reported at the channel argument's location.
            if (optService.Body.Supports(Quaneno.Core.HardwareFunction.AudioOnly))
            {
                ec.Add(this.GetChannelArgLocation(), QCodeErrorId.FUNC_NOT_SUPPORTED);
            }

            // The channel value is wrapped in an Operand carrying the channel's location, so range
            // errors point at the argument.
            Quaneno.QCode.Compiler.Validators.ParameterRules.Apply(
                Quaneno.QCode.Compiler.Validators.ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand[]
                {
                    new Operand(Channel.Value) { Location = Channel.Location },
                }).PopulateTo(ec);

            if (!pc.IsAnySet(new CompositeConfigId[] { default(CompositeConfigId) }))
                ec.Add(Location, QCodeErrorId.COMMAND_REQUIRE, "PlayV");
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // With no channel, RamPageNoUsed takes the channel's place, as in the channel-less
            // WaitVN.
            return new NyasmCommand("M_QCI_WaitVN", FBG, Channel == null ? FirmwareApi.RamPageNoUsed : Channel.Value.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenInPaths { get { return new PathType[] { PathType.EDR, PathType.Up, PathType.Down, PathType.FarGoTo, PathType.FarCall, PathType.Select, PathType.Update, PathType.Jump }; } }
    }
}
