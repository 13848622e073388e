/*
 * Compiles a NoiseFilterOff statement with an optional channel number. validate checks a given
 * Channel against Info.SupportedVoiceChannels. codegen passes the channel value to
 * M_QCI_NoiseFilterOff, or the literal 6 when no channel was written. No configuration flag is
 * recorded.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionNoiseFilterOff : StepSystemFunction
    {
        public override void collectInformation(System.IServiceProvider provider)
        { }
        /// <summary>
        /// Optional channel number. It is null when the statement omits it.
        /// </summary>
        public NumberModel Channel { get; set; }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            if (Channel != null)
            {
                // The value is wrapped in a new Operand that carries Channel.Location, so any
                // channel error points at the number rather than the statement.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel), new Operand(Channel.Value) { Location = Channel.Location }).PopulateTo(ec);
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // Without a Channel the literal 6 is emitted. That value never passes through the
            // channel check in validate.
            return new NyasmCommand("M_QCI_NoiseFilterOff", Channel == null ? CodegenHelper.AsExpression(6) : CodegenHelper.AsExpression(Channel.Value));
        }

        /// <summary>
        /// Interrupt path types in which NoiseFilterOff is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
