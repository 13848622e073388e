/*
 * Compiles a StopA step. collectInformation marks the VIX flag of the given channel in the program
 * config. validate checks the channel and requires that some PlayA flag is set. codegen emits an
 * M_QCI_StopA command with FBG and a channel index, using 8 when no channel is given. The step is
 * forbidden in the listed paths.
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
    class StepStopA : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService conf = provider.GetService<IProgramConfigService>();
            // The channel is optional; when it is absent no flag is set here.
            if (Channel != null)
            {
                // Only VIX channel flags are set, even when the played action was in VDX mode, and
                // values outside 1 to 8 set nothing.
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
            // Unlike ResumeA, only a prior PlayA is required; the flag comes from other steps'
            // information collection, so it must have run first.
            if (!conf.IsAnySet(CompositeConfigId.PLAYA)) feedback.Add(Location, QCodeErrorId.ActionNotPlayedBeforeUseCommand, "PlayA");
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // For example, channel 2 is passed as index 1, and an omitted channel is passed as 8.
            return new NyasmCommand("M_QCI_StopA",
                         FBG,
                        Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.PINWATCH, PathType._SUB, PathType.EVENT_AUDIO_START, PathType.EVENT_AUDIO_END, PathType.EVENT_TIMER_FIRED, PathType.EVENT_ACTION_END }; }
        }
    }
}
