/*
 * Models the StopV step for one voice channel or, with no channel, for channels 0 to 7 together.
 * collectInformation sets STOPV and the matching channel flags. validate checks the channel range
 * and that some PlayV form was flagged. codegen emits M_QCI_StopV with FBG and the channel number,
 * using 8 when no channel is given.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepSystemFunctionStopVn : StepSystemFunction, IChannelStep, IQCodeStep
    {
        /// <summary>
        /// A null Channel means every channel.
        /// </summary>
        public NumberModel Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();

            config.Set(ConfigId.STOPV);

            // With no channel, all eight per-channel flags are set. Values outside 0–7 set none,
            // leaving only STOPV.
            if (this.Channel == null)
            {
                config.Set(ConfigId.STOPV_CH0);
                config.Set(ConfigId.STOPV_CH1);
                config.Set(ConfigId.STOPV_CH2);
                config.Set(ConfigId.STOPV_CH3);
                config.Set(ConfigId.STOPV_CH4);
                config.Set(ConfigId.STOPV_CH5);
                config.Set(ConfigId.STOPV_CH6);
                config.Set(ConfigId.STOPV_CH7);
            }
            else
            {
                switch(this.Channel.Value)
                {
                    case 0:
                        config.Set(ConfigId.STOPV_CH0);
                        break;

                    case 1:
                        config.Set(ConfigId.STOPV_CH1);
                        break;

                    case 2:
                        config.Set(ConfigId.STOPV_CH2);
                        break;

                    case 3:
                        config.Set(ConfigId.STOPV_CH3);
                        break;

                    case 4:
                        config.Set(ConfigId.STOPV_CH4);
                        break;

                    case 5:
                        config.Set(ConfigId.STOPV_CH5);
                        break;

                    case 6:
                        config.Set(ConfigId.STOPV_CH6);
                        break;

                    case 7:
                        config.Set(ConfigId.STOPV_CH7);
                        break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService optionService = provider.GetService<IOptionService>();

            if (this.Channel != null)
            {
                // Wrapping the value in an Operand with the channel's location makes any range
                // error point at the channel itself.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
                    new Operand(this.Channel.Value) { Location=this.Channel.Location }).PopulateTo(ec);
            }

            // This check relies on flags set by other steps during collection, so it is only
            // meaningful after that pass. Unlike ResumeV, StopV does not require a pause
            // instruction.
            if (!config.IsAnySet(CompositeConfigId.PLAYV))
                ec.Add(this.Location, QCodeErrorId.InstructionCanOnlyUseWithInstruction, "PlayV");
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // FBG is passed before the channel, which the ResumeV command does not do. A null
            // channel becomes 8.
            return new NyasmCommand("M_QCI_StopV", FBG, new NyasmNumberExpression(this.Channel==null?8:this.Channel.Value, 16, 4));
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // StopV is rejected inside these subroutine kinds and in scenes.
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
