/*
 * Compiles a step that waits on voice playback into a single M_QCI_WaitVN call, and supplies the
 * channel helper shared by the voice steps. collectInformation sets the WAITVN config. validate
 * checks the optional channel against the supported voice channels and reports errors through
 * IErrorCollect. codegen emits the FBG flag and the resolved channel. VoiceChannelHelper turns a
 * given channel into its number; with no channel it picks 0 on the NY5RP family and
 * FirmwareApi.AllVoiceChannel otherwise.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepSystemFunctionWaitVN : StepSystemFunction, IChannelStep, IQCodeStep, INY4plusStep
    {
        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public NumberModel Channel { get; set; }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            var programConfigs = serviceProvider.GetService<IProgramConfigService>();
            programConfigs.Set(ConfigId.WAITVN);
        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var optionService = provider.GetService<IOptionService>();
            var programConfigs = provider.GetService<IProgramConfigService>();
            if (optionService.Body.Supports(HardwareFunction.ANALOG_IN))
            {
                ec.Add(this.GetChannelArgLocation(), QCodeErrorId.NOT_SUPPORT_QAUDIO);
            }

            if (this.Channel != null)
            {
                // The NumberModel channel is wrapped in an Operand that carries its source
                // location, so a channel error points at the argument.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand[] { new Operand(Channel.Value) { Location = Channel.Location } }).PopulateTo(ec);
            }

            if (!programConfigs.IsAnySet(default(CompositeConfigId)))
            {
                ec.Add(this.Location, QCodeErrorId.INVALID_CHECK_CALL, "PlayV");
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // A null channel becomes the chip-dependent default from VoiceChannelHelper.
            return new NyasmCommand("M_QCI_WaitVN", this.FBG, VoiceChannelHelper.GetChannelExpression(this.Channel, serviceProvider));
        }


        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The same nine button and mail paths that forbid the voice-name step.
                return new PathType[]
                {
                        PathType.BtnEventBg1,
                        PathType.BtnCondBg1,
                        PathType.BtnEventBg2,
                        PathType.BtnCondBg2,
                        PathType.BtnEventFb,
                        PathType.BtnCondFb,
                        PathType.MailEventBg1,
                        PathType.MailCondBg1,
                        PathType.MailEventBg2,
                };
            }
        }
    }

    internal static class VoiceChannelHelper
    {
        /// <summary>
        /// Casting null picks the NumberModel overload, which chooses the default channel. A given
        /// operand is emitted by its NumberValue.
        /// </summary>
        public static INyasmExpression GetChannelExpression(Operand channel, IServiceProvider provider)
        {
            return channel == null ?
                GetChannelExpression((NumberModel)null, provider) :
                CodegenHelper.AsExpression(channel.NumberValue);
        }

        public static INyasmExpression GetChannelExpression(NumberModel channel, IServiceProvider provider)
        {
            // With no channel, NY5RP chips get channel 0 and every other family gets
            // FirmwareApi.AllVoiceChannel.
            if (channel == null)
            {
                var optionService = provider.GetService<IOptionService>();
                if (optionService.Body.Family == ChipFamily.NY5RP) {
                    return CodegenHelper.AsExpression(0);
                }
                return FirmwareApi.AllVoiceChannel;
            }

            return CodegenHelper.AsExpression(channel.Value);
        }
    }
}
