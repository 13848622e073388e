using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Pauses voice playback on one channel, or on every channel when none is given (M_QCI_PauseV).
    /// </summary>
    internal class StepSystemFunctionPauseVn : StepSystemFunction, IChannelStep, IQCodeStep
    {
        public NumberModel Channel { get; set; }

        public override void collectInformation(System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();

            config.Set(ConfigId.PAUSEV);

            // No channel means all eight channels, so every per-channel pause flag is set.
            if (this.Channel == null)
            {
                config.Set(ConfigId.PAUSEV_CH0);
                config.Set(ConfigId.PAUSEV_CH1);
                config.Set(ConfigId.PAUSEV_CH2);
                config.Set(ConfigId.PAUSEV_CH3);
                config.Set(ConfigId.PAUSEV_CH4);
                config.Set(ConfigId.PAUSEV_CH5);
                config.Set(ConfigId.PAUSEV_CH6);
                config.Set(ConfigId.PAUSEV_CH7);
            }
            else
            {
                // Values outside 0 to 7 set no channel flag here; validate reports them.
                switch (this.Channel.Value)
                {
                    case 0:
                        config.Set(ConfigId.PAUSEV_CH0);
                        break;

                    case 1:
                        config.Set(ConfigId.PAUSEV_CH1);
                        break;

                    case 2:
                        config.Set(ConfigId.PAUSEV_CH2);
                        break;

                    case 3:
                        config.Set(ConfigId.PAUSEV_CH3);
                        break;

                    case 4:
                        config.Set(ConfigId.PAUSEV_CH4);
                        break;

                    case 5:
                        config.Set(ConfigId.PAUSEV_CH5);
                        break;

                    case 6:
                        config.Set(ConfigId.PAUSEV_CH6);
                        break;

                    case 7:
                        config.Set(ConfigId.PAUSEV_CH7);
                        break;
                }
            }
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService optionService = provider.GetService<IOptionService>();
            
            if (this.Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
                    new Operand(this.Channel.Value) { Location = this.Channel.Location }).PopulateTo(ec);
            }

            // These checks read flags that other steps set while collecting information. They only
            // hold once collection has run over the whole program.
            if (!config.IsAnySet(CompositeConfigId.PLAYV))
                ec.Add(this.Location, QCodeErrorId.InstructionCanOnlyUseWithInstruction, "PlayV");

        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            NyasmNumberExpression channelExp;

            // 8, one past the last channel, is emitted when no channel is given. This matches the
            // all-channels case in collectInformation.
            if (this.Channel == null)
                channelExp = new NyasmNumberExpression(8, 16, 4);
            else
                channelExp = new NyasmNumberExpression(this.Channel.Value, 16, 4);

            return new NyasmCommand(FirmwareApi.PauseV, channelExp);
        }

        /// <summary>
        /// This step is rejected in these path types.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.SubroutineFunction, 
                                              PathType.SubroutineJump, 
                                              PathType.SubroutineSleep, 
                                              PathType.SubroutinePlay,  
                                              PathType.SubroutineWarmUp,
                                              PathType.Scene, };
            }
        }
    }
}
