/*
 * Models the statement that stops action playback on one channel, or emits 8 in place of a channel
 * index when none is given. collectInformation marks the named channel in the shared
 * configuration. validate checks the channel against the supported action channels and requires
 * PlayA configuration. codegen emits one M_QCI_StopA command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    class StepStopA : StepSystemFunction {
        public StepStopA() {
        }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            // チャネル構成開始
            if (Channel != null) {
                // Only channels 1..8 map to a flag; the numbers are 1-based here, whereas codegen
                // subtracts one.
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
            // Needs a PLAYA flag set by an earlier collectInformation pass; unlike StepResumeA,
            // there is no PAUSEA requirement.
            if (!config.IsAnySet(CompositeConfigId.PLAYA)) {
                ec.Add(Location, QCodeErrorId.CommandRestriction_OptionalConfigurationRequired, "PlayA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            // Unlike PauseA and ResumeA, StopA passes FBG before the channel, as PlayA and the
            // conditional jumps do; channel 8 becomes 7.
            return new NyasmCommand("M_QCI_StopA", FBG,
                    (Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1)));
        }
        /// <summary>
        /// Returns a new array each time, holding the eight path kinds shared by all the steps
        /// here.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.Action, PathType.Apply, PathType.ForwardPause, PathType.If, PathType.IfSequence, PathType.Sentence, PathType.StartCharacter, PathType.StartFunction };
            }
        }
    }
}
