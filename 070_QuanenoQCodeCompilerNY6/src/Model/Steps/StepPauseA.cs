/*
 * Models the statement that pauses action playback on one channel, or emits 8 in place of a
 * channel index when none is given. collectInformation records that a pause was used
 * (ConfigId.PAUSEA, which StepResumeA checks for) and marks the named channel. validate checks the
 * channel range and that PlayA configuration exists. codegen emits a single M_QCI_PauseA command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    class StepPauseA : StepSystemFunction {
        public StepPauseA() {
        }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            // Set unconditionally, even without a channel, so a later StepResumeA validation finds
            // PAUSEA whenever any pause step was collected first.
            config.Set(ConfigId.PAUSEA);
            // チャネル構成開始
            if (Channel != null) {
                // Only values 1 through 8 set a flag; any other number falls through silently here
                // and is left for the IsChannel rule in validate to report.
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
            // Unlike the conditional steps, this step does not require an action file entry.
            if (!config.IsAnySet(CompositeConfigId.PLAYA)) {
                ec.Add(this.Location, QCodeErrorId.CommandRestriction_OptionalConfigurationRequired, "PlayA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_PauseA",
                    (Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1)));

        }

        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.Action, PathType.Apply, PathType.ForwardPause, PathType.If, PathType.IfSequence, PathType.Sentence, PathType.StartCharacter, PathType.StartFunction };
            }
        }
    }
}
