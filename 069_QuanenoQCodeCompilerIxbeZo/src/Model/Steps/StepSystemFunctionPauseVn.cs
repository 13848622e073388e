/*
 * Compiles a voice pause step that targets one channel or, when no channel is given, all four.
 * collectInformation sets the general PAUSEV flag and the per-channel flags PAUSEV_CH0–3 that
 * apply. validate checks a given channel and may add a NO_PLAYV error from the program config.
 * codegen emits M_QCI_PauseV with the channel expression built by VoiceChannelHelper.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    [System.ComponentModel.Browsable(false)]
    internal class StepSystemFunctionPauseVn : StepSystemFunction, IChannelStep, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }


        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            programConfig.Set(ConfigId.PAUSEV);
            // A missing channel counts as every channel, so all four per-channel flags are set
            // before returning.
            if (this.Channel == null)
            {
                programConfig.Set(ConfigId.PAUSEV_CH0);
                programConfig.Set(ConfigId.PAUSEV_CH1);
                programConfig.Set(ConfigId.PAUSEV_CH2);
                programConfig.Set(ConfigId.PAUSEV_CH3);
                return;
            }

            // Only values 0–3 set a per-channel flag; any other number leaves just the general
            // PAUSEV flag set.
            switch (this.Channel.Value)
            {
                case 0: programConfig.Set(ConfigId.PAUSEV_CH0); break;
                case 1: programConfig.Set(ConfigId.PAUSEV_CH1); break;
                case 2: programConfig.Set(ConfigId.PAUSEV_CH2); break;
                case 3: programConfig.Set(ConfigId.PAUSEV_CH3); break;
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();
            var program = provider.GetService<IProgramConfigService>();
            var option = provider.GetService<IOptionService>();

            // The number is wrapped in a new Operand that keeps the channel's source location, so
            // the IsChannel rule can check it and any error points at the channel text.
            if (this.Channel != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
                    new Operand(this.Channel.Value) { Location = this.Channel.Location }).
                    PopulateTo(error);
            }

            if (program.IsAnySet(new CompositeConfigId[1]) == false)
            {
                error.Add(Location, QCodeErrorId.NO_PLAYV, "PlayV");
            }

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PauseV",
                    VoiceChannelHelper.GetChannelExpression(this.Channel, provider));
        }

   
        /// <summary>
        /// Optional; null means the pause applies to all four channels, both in collectInformation
        /// and in the channel checks.
        /// </summary>
        public NumberModel Channel { get; set; }



        /// <summary>
        /// These are the same nine forbidden path kinds as the play steps: ruby, the three RT
        /// paths, if/elseif/else, for and loop.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType> {
                    PathType.RUBY, PathType.RT_TOP, PathType.RT_RUBY, PathType.RT_BODY,
                    PathType.IF, PathType.ELSEIF, PathType.ELSE, PathType.FOR, PathType.LOOP };
            }
        }
    }
}
