/*
 * Turns a ResumeV step into compiler data: collectInformation sets its config ids, validate checks
 * the channel and the commands it depends on, and codegen emits one M_QCI_ResumeV command. The
 * optional Channel drives both the per-channel ids and the single command argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionResumeVn : StepSystemFunction, IChannelStep
    {
        public NumberModel Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();

            // RESUMEV is always set. With no channel, all six per-channel ids are set and the
            // method returns early. Otherwise only the id for channel 0 to 5 is set, and any other
            // value sets none.
            pc.Set(ConfigId.RESUMEV);

            if (Channel == null)
            {
                pc.Set(ConfigId.RESUMEV_CH0);
                pc.Set(ConfigId.RESUMEV_CH1);
                pc.Set(ConfigId.RESUMEV_CH2);
                pc.Set(ConfigId.RESUMEV_CH3);
                pc.Set(ConfigId.RESUMEV_CH4);
                pc.Set(ConfigId.RESUMEV_CH5);
                return;
            }

            switch (Channel.Value)
            {
                case 0:
                    pc.Set(ConfigId.RESUMEV_CH0); break;
                case 1:
                    pc.Set(ConfigId.RESUMEV_CH1); break;
                case 2:
                    pc.Set(ConfigId.RESUMEV_CH2); break;
                case 3:
                    pc.Set(ConfigId.RESUMEV_CH3); break;
                case 4:
                    pc.Set(ConfigId.RESUMEV_CH4); break;
                case 5:
                    pc.Set(ConfigId.RESUMEV_CH5); break;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();

            // A given channel is wrapped in an Operand that keeps its location, so errors from the
            // supported-channel check point at the argument.
            if (Channel != null)
                Quaneno.QCode.Compiler.Validators.ParameterRules.Apply(Quaneno.QCode.Compiler.Validators.ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand[]
                {
                    new Operand(Channel.Value) { Location = Channel.Location },
                }).PopulateTo(ec);

            if (!pc.IsAnySet(new CompositeConfigId[] { default(CompositeConfigId) }))
                ec.Add(Location, QCodeErrorId.COMMAND_REQUIRE, "PlayV");

            // Reports COMMAND_REQUIRE naming PauseV / Pause unless PAUSEV or one of the FG, BG1 or
            // BG2 pause ids is already set in the program config.
            if (!pc.IsAnySet(ConfigId.PAUSEV, ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2))
                ec.Add(Location, QCodeErrorId.COMMAND_REQUIRE, "PauseV / Pause");
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // With no channel, the literal 6 is emitted in its place, the same case in which
            // collectInformation set all six channel ids.
            return new NyasmCommand("M_QCI_ResumeV", Channel == null ? 6.AsExpression() : Channel.Value.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenInPaths { get { return new PathType[] { PathType.EDR, PathType.Up, PathType.Down, PathType.FarGoTo, PathType.FarCall, PathType.Select, PathType.Update, PathType.Jump }; } }
    }
}
