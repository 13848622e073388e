/*
 * Compiles a WaitAN step. It records WAITAN in the program config whether or not a channel is
 * given. validate checks any channel and requires a PlayA flag to be set. codegen emits
 * M_QCI_WaitAN with FBG and a channel index, using 8 when no channel is given.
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
    class StepWaitAN : StepSystemFunction,INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();
            // Unlike StopA and ResumeA, no per-channel flag is set here, only the single WAITAN
            // flag.
            conf.Set(ConfigId.WAITAN);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect feedback = provider.GetService<IErrorCollect>();
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();
            if (Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel).PopulateTo(feedback);
            }
            // Reads a program-wide flag that other steps set, so their information collection must
            // have run before this check.
            if (!conf.IsAnySet(CompositeConfigId.PLAYA)) feedback.Add(Location, QCodeErrorId.ActionNotPlayedBeforeUseCommand, "PlayA");

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The channel index is zero-based, so channel 4 becomes 3; an omitted channel becomes
            // 8.
            return new NyasmCommand("M_QCI_WaitAN",
                         FBG,
                         Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.PINWATCH, PathType._SUB, PathType.EVENT_AUDIO_START, PathType.EVENT_AUDIO_END, PathType.EVENT_TIMER_FIRED, PathType.EVENT_ACTION_END }; }
        }
    }
}
