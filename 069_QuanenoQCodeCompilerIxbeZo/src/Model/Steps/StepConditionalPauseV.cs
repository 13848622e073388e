/*
 * Turns a conditional step into a jump that is taken on a paused voice channel, after checking the
 * optional channel and the voice setting. validate runs the base checks, then the channel rule and
 * the voice-config check, and adds every finding to the shared error collector. codegen emits one
 * jump command and then the false-path code that the base class builds.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepConditionalPauseV : StepConditionalBase, IChannelStep, INY4plusStep
    {
        #region INY4plusStep

        public bool SupportsNY4plus
        {
            get { return true; }
        }

        #endregion

        #region IChannelStep

        public NumberModel Channel { get; set; }

        #endregion

        #region IStep

        /// <summary>
        /// Does no work and does not call base.collectInformation.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();
            base.validate(provider);
            var svc = provider.GetService<IProgramConfigService>();
            // Channel is optional. When it is null the channel rule is skipped, and codegen still
            // hands the null Channel to VoiceChannelHelper.
            if (Channel != null)
            {
                // The channel number is wrapped in an Operand that carries the channel's own
                // location, so a rule failure points at the channel text and not at the step.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand(Channel.Value){Location = Channel.Location}).
                    PopulateTo(error);
            }
            // This is checked even when a channel was given, and it is reported at the step's
            // location whenever no Voice composite setting is set.
            if (!svc.IsAnySet(CompositeConfigId.Voice))
            {
                error.Add(Location, QCodeErrorId.REFERING_WITH_UNSET_VALUE, "PlayV");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var code = new NyasmCodeCollection();
            // The jump's operands go in this order: FBG, the channel expression, then the label of
            // the true path. The false path is appended after this command.
            code.AddCode(new NyasmCommand("M_QCI_JmpSphPauseCh", new NyasmExpressionCollection().Add(FBG, VoiceChannelHelper.GetChannelExpression(Channel, provider)).Add(TruePathLabel(provider, TruePath.Text))));
            codegenFalsePath(code, provider);
            return code;
        }

        #endregion

        /// <summary>
        /// Nine monitor, menu and fixed-rotation path kinds, returned to the base class as the
        /// paths where this step is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                    {
                        PathType.MonitorP1, PathType.MonitorP2, PathType.MonitorV1, PathType.MonitorV2, PathType.Menu,
                        PathType.MenuOpen, PathType.MenuDemo, PathType.FixedRotationStart, PathType.FixedRotationEnd
                    };
            }
        }
    }
}
