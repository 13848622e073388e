/*
 * Emits a firmware MuteOff for one melody channel. collectInformation marks the program as using
 * mute, validate requires PlayM config and a supported channel, and codegen writes the zero-based
 * channel.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Ends the mute of one melody channel.
    /// </summary>
    class StepSystemFunctionMuteOff : StepSystemFunction
    {
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.MUTE);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Muting works on PlayM channels, so at least one PlayM config must be set.
            if (!provider.GetService<IProgramConfig>().IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }

            // A null channel skips this check, but codegen reads Channel.NumberValue and needs it
            // set.
            if (Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly), Channel).PopulateTo(ec);
            }
        }

        /// <summary>
        /// Script channels count from 1 and the firmware counts from 0, so channel 3 is emitted
        /// as 2.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(FirmwareApi.MuteOff, new NyasmNumberExpression(Channel.NumberValue - 1, 16, 4));
        }
    }
}
