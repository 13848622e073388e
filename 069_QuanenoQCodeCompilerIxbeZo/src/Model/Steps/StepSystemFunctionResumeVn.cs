/*
 * Emits the resume-voice command for an optional voice channel. collectInformation marks the
 * RESUMEV config. validate checks the channel against the supported voice channels and reports an
 * error unless the program config has both a PlayV-group flag and a pause flag set. codegen emits
 * M_QCI_ResumeV with only the channel expression, and ForbiddenInPaths returns
 * ConfigIdHelper.AllPathesIncludeForgroundAndBackground.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionResumeVn : StepSystemFunction, IChannelStep, IQCodeStep, INY4plusStep
    {
        /// <summary>
        /// Always true for this step.
        /// </summary>
        public bool SupportsNY4plus
        {
            get { return true; }
        }

        #region IChannelStep 成員

        /// <summary>
        /// The channel may be null. In that case validate skips the channel check, and codegen
        /// hands the null to GetChannelExpression.
        /// </summary>
        public NumberModel Channel
        {
            get;
            set;
        }

        #endregion



        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            configService.Set(ConfigId.RESUMEV);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            if (this.Channel != null)
            {
                // The channel value is wrapped in an Operand that carries the channel's own
                // Location, so channel errors point at the channel text rather than at the step.
                ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel)
                    .Apply(new[] { new Operand(this.Channel.Value) { Location = this.Channel.Location } })
                    .PopulateTo(errors);
            }

            // These checks read config flags that are set through configService.Set in
            // collectInformation. Each one names the missing command in the error text.
            if (!configService.IsAnySet(new[] { CompositeConfigId.PlayV_group }))
            {
                errors.Add(Location, QCodeErrorId.PlayVCMDRule_MissingRequiredCommand, "PlayV");
            }
            // Any one of PAUSEV, PAUSE_FG, PAUSE_BG1 or PAUSE_BG2 satisfies the pause requirement.
            if (!configService.IsAnySet(new[] { ConfigId.PAUSEV, ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2 }))
            {
                errors.Add(Location, QCodeErrorId.PlayVCMDRule_MissingRequiredCommand, "PauseV / Pause");
            }


        }



        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The command's only parameter is the channel expression.
            return new NyasmCommand("M_QCI_ResumeV", new[] { VoiceChannelHelper.GetChannelExpression(this.Channel, provider) });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return ConfigIdHelper.AllPathesIncludeForgroundAndBackground; }
        }

    }
}
