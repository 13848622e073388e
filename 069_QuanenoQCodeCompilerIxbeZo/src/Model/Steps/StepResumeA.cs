/*
 * Compiles a ResumeA step. collectInformation marks the VIX flag of the given channel in the
 * program config. validate checks the channel and reports an error unless PlayA and PauseA flags
 * have been set somewhere in the program. codegen emits a single M_QCI_ResumeA command carrying
 * the channel index, and the step is forbidden in the listed paths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepResumeA : StepSystemFunction,INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();
            // The channel is optional; without one no channel flag is set.
            if (Channel != null)
            {
                // Only the VIX channel flags are set here, never the VDX ones, and a value outside
                // 1 to 8 sets nothing.
                switch (Channel.NumberValue)
                {
                    case 1: conf.Set(ConfigId.ACTION_VIX_CH1); break;
                    case 2: conf.Set(ConfigId.ACTION_VIX_CH2); break;
                    case 3: conf.Set(ConfigId.ACTION_VIX_CH3); break;
                    case 4: conf.Set(ConfigId.ACTION_VIX_CH4); break;
                    case 5: conf.Set(ConfigId.ACTION_VIX_CH5); break;
                    case 6: conf.Set(ConfigId.ACTION_VIX_CH6); break;
                    case 7: conf.Set(ConfigId.ACTION_VIX_CH7); break;
                    case 8: conf.Set(ConfigId.ACTION_VIX_CH8); break;
                }
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect feedback = provider.GetService<IErrorCollect>();
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();
            if (Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel).PopulateTo(feedback);
            }
            // These checks read config flags that other steps set while collecting information, so
            // they only see steps whose collectInformation has already run.
            if (!conf.IsAnySet(CompositeConfigId.PLAYA)) feedback.Add(Location, QCodeErrorId.ActionNotPlayedBeforeUseCommand, "PlayA");
            if (!conf.IsAnySet(ConfigId.PAUSEA)) feedback.Add(Location, QCodeErrorId.ActionNotPlayedBeforeUseCommand, "PauseA");

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // With no channel the argument is 8, just past the zero-based indices 0 to 7 that
            // channels 1 to 8 produce; unlike StopA and WaitAN, no FBG argument is passed.
            return new NyasmCommand("M_QCI_ResumeA",
                         Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.PINWATCH, PathType._SUB, PathType.EVENT_AUDIO_START, PathType.EVENT_AUDIO_END, PathType.EVENT_TIMER_FIRED, PathType.EVENT_ACTION_END }; }
        }
    }
}
