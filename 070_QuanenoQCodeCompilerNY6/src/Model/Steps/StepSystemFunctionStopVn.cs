/*
 * Turns a StopV step into compiler data: collectInformation sets its config ids, validate checks
 * the channel and the PlayV requirement, and codegen emits one M_QCI_StopV command. The optional
 * Channel drives both the per-channel ids and the channel argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionStopVn : StepSystemFunction, IChannelStep
    {
        public NumberModel Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();

            // STOPV is always set. With no channel, all six per-channel ids are set and the method
            // returns early. Otherwise only the id for channel 0 to 5 is set, and other values set
            // none.
            pc.Set(ConfigId.STOPV);

            if (Channel == null)
            {
                pc.Set(ConfigId.STOPV_CH0);
                pc.Set(ConfigId.STOPV_CH1);
                pc.Set(ConfigId.STOPV_CH2);
                pc.Set(ConfigId.STOPV_CH3);
                pc.Set(ConfigId.STOPV_CH4);
                pc.Set(ConfigId.STOPV_CH5);
                return;
            }

            switch (Channel.Value)
            {
                case 0:
                    pc.Set(ConfigId.STOPV_CH0);
                    break;
                case 1:
                    pc.Set(ConfigId.STOPV_CH1);
                    break;
                case 2:
                    pc.Set(ConfigId.STOPV_CH2);
                    break;
                case 3:
                    pc.Set(ConfigId.STOPV_CH3);
                    break;
                case 4:
                    pc.Set(ConfigId.STOPV_CH4);
                    break;
                case 5:
                    pc.Set(ConfigId.STOPV_CH5);
                    break;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfigService pc = provider.GetService<IProgramConfigService>();

            // Only a given channel is checked against the supported voice channels. The Operand
            // carries the channel's location for error reporting.
            if (Channel != null)
                Quaneno.QCode.Compiler.Validators.ParameterRules.Apply(Quaneno.QCode.Compiler.Validators.ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand[]
                {
                    new Operand(Channel.Value) { Location = Channel.Location },
                }).PopulateTo(ec);

            if (!pc.IsAnySet(new CompositeConfigId[] { default(CompositeConfigId) }))
                ec.Add(Location, QCodeErrorId.COMMAND_REQUIRE, "PlayV");
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Unlike ResumeV, this command takes FBG before the channel. With no channel, the
            // literal 6 is passed.
            return new NyasmCommand("M_QCI_StopV",
                FBG,
                Channel == null ? 6.AsExpression() : Channel.Value.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenInPaths { get { return new PathType[] { PathType.EDR, PathType.Up, PathType.Down, PathType.FarGoTo, PathType.FarCall, PathType.Select, PathType.Update, PathType.Jump }; } }
    }
}
