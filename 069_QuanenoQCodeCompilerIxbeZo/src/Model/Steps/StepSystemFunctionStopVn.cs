/*
 * Emits the stop-voice command for an optional voice channel. collectInformation marks the STOPV
 * config. validate checks the channel against the supported voice channels and reports an error
 * unless a PlayV-group config flag is set. Unlike a resume, no pause flag is required. codegen
 * emits M_QCI_StopV with the base FBG expression followed by the channel expression.
 * ForbiddenInPaths returns ConfigIdHelper.AllPathesIncludeForgroundAndBackground.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionStopVn : StepSystemFunction, IChannelStep, IQCodeStep, INY4plusStep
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
        /// The channel may be null. In that case validate skips the IsChannel rule, and codegen
        /// passes the null to GetChannelExpression.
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
            configService.Set(ConfigId.STOPV);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            if (this.Channel != null)
            {
                // The channel is wrapped in an Operand that keeps the channel's Location, so
                // errors are reported at the channel itself.
                ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel)
                    .Apply(new[] { new Operand(this.Channel.Value) { Location = this.Channel.Location } })
                    .PopulateTo(errors);
            }

            // This passes if any flag in the PlayV composite group was set during
            // collectInformation. The error names PlayV as the missing command.
            if (!configService.IsAnySet(new[] { CompositeConfigId.PlayV_group }))
            {
                errors.Add(Location, QCodeErrorId.PlayVCMDRule_MissingRequiredCommand, "PlayV");

            }

        }
        public override INyasmCode codegen(IServiceProvider provider)
        {

            // There are two parameters: base.FBG first, then the channel expression.
            return new NyasmCommand("M_QCI_StopV",
                new INyasmExpression[] { 
                        base.FBG,
                        VoiceChannelHelper.GetChannelExpression(this.Channel, provider),
                });


        }
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return ConfigIdHelper.AllPathesIncludeForgroundAndBackground; }
        }
    }
}
