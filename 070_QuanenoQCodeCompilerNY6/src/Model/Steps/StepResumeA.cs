/*
 * Models the statement that resumes action playback on one channel, or emits 8 instead of a
 * channel index when none is given. collectInformation only marks the channel's ACTION_CH flag.
 * validate requires both PlayA configuration and the PAUSEA flag that StepPauseA sets, so an error
 * is reported unless a pause step was collected before validation. codegen emits a single
 * M_QCI_ResumeA command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    class StepResumeA : StepSystemFunction {
        public StepResumeA() {
        }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            // チャネル構成開始
            if (Channel != null) {
                // Values 1..8 each set one ACTION_CHn flag; other numbers set nothing and are
                // reported by validate. Unlike StepPauseA, this step sets no flag of its own.
                switch (Channel.NumberValue) {
                    case 1:
                        config.Set(ConfigId.ACTION_CH1);
                        break;
                    case 2:
                        config.Set(ConfigId.ACTION_CH2);
                        break;
                    case 3:
                        config.Set(ConfigId.ACTION_CH3);
                        break;
                    case 4:
                        config.Set(ConfigId.ACTION_CH4);
                        break;
                    case 5:
                        config.Set(ConfigId.ACTION_CH5);
                        break;
                    case 6:
                        config.Set(ConfigId.ACTION_CH6);
                        break;
                    case 7:
                        config.Set(ConfigId.ACTION_CH7);
                        break;
                    case 8:
                        config.Set(ConfigId.ACTION_CH8);
                        break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            if (Channel != null) {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel).PopulateTo(ec);
            }
            if (!config.IsAnySet(CompositeConfigId.PLAYA)) {
                ec.Add(this.Location, QCodeErrorId.CommandRestriction_OptionalConfigurationRequired, "PlayA");
            }
            // Reads the PAUSEA flag that StepPauseA.collectInformation sets unconditionally; both
            // missing-configuration errors can be reported together, as neither check returns
            // early.
            if (!config.IsAnySet(ConfigId.PAUSEA)) {
                ec.Add(this.Location, QCodeErrorId.CommandRestriction_OptionalConfigurationRequired, "PauseA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_ResumeA",
                    (Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1)));
        }

        /// <summary>
        /// Same eight forbidden path kinds as the other action steps, returned as a new array on
        /// each access.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.Action, PathType.Apply, PathType.ForwardPause, PathType.If, PathType.IfSequence, PathType.Sentence, PathType.StartCharacter, PathType.StartFunction };
            }
        }
    }
}
