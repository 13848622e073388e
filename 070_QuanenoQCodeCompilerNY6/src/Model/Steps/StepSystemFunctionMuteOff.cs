/*
 * Emits M_QCI_MidChMuteOff for one channel, or with the value 15 when no channel is given.
 * collectInformation sets the MUTE flag, the same flag MuteOn sets. validate requires a PlayM flag
 * and range-checks a given channel with the number-only text. codegen turns the channel into a
 * zero-based index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// M_QCI_MidChMuteOff
    /// </summary>
    class StepSystemFunctionMuteOff : StepSystemFunction
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public StepSystemFunctionMuteOff()
            : base() { }

        /// <summary>
        /// Parameter {Channel}
        /// </summary>
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>().Set(ConfigId.MUTE);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfigService>();

            if (!pc.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId.FunctionRequiresActiveContext, "PlayM");
            }

            // The channel operand is checked as written, whereas MuteOn checks a copy built from
            // its number.
            if (this.Channel != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly),
                    this.Channel)
                .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Channel 3 becomes 2. A missing channel gives 15, the same value channel 16 would
            // give.
            return new NyasmCommand("M_QCI_MidChMuteOff", CodegenHelper.AsExpression(this.Channel == null ? 15 : this.Channel.NumberValue - 1));
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.SMFTrack, PathType.InterruptMEE, PathType.InterruptEMI, PathType.InterruptTimer };
            }
        }
    }
}
