/*
 * Emits M_QCI_MidChMuteOn for one channel, or with the value 15 when no channel is given.
 * collectInformation sets the MUTE flag that MuteOff also uses. validate requires a PlayM flag and
 * range-checks the channel. codegen subtracts one from the channel number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// M_QCI_MidChMuteOn
    /// </summary>
    class StepSystemFunctionMuteOn : StepSystemFunction
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public StepSystemFunctionMuteOn()
            : base() { }

        /// <summary>
        /// Step parameter {Channel}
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

            if (this.Channel != null)
            {
                // The rule receives a new Operand built from only NumberValue and the original
                // Location, so any error still points at where the channel was written.
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly),
                    new Operand(this.Channel.NumberValue) { Location = this.Channel.Location })
                .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Channel 1 becomes 0. With no channel the value is 15.
            return new NyasmCommand("M_QCI_MidChMuteOn", CodegenHelper.AsExpression(this.Channel == null ? 15 : this.Channel.NumberValue - 1));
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
