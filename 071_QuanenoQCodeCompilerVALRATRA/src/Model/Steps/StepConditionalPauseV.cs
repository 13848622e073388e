using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    /// <summary>
    /// Conditional jump on a paused voice channel. The false path is emitted after the jump command.
    /// </summary>
    internal class StepConditionalPauseV : StepConditionalBase {
        /// <summary>
        /// Optional; a missing channel stands for all voice channels and is passed as 8.
        /// </summary>
        public NumberModel Channel { get; set; }

        public override void collectInformation( IServiceProvider provider ) {
            base.collectInformation( provider );
        }

        public override void validate( IErrorCollect ec, IServiceProvider provider ) {
            base.validate( ec, provider );

            var pc = provider.GetService< IProgramConfig >();

            if( Channel != null ) {
                ParameterRules.Apply( ParameterRules.IsChannel( Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel ), Channel.ToOperand() ).PopulateTo( ec );
            }

            // The check reads the voice channels, so some PlayV has to be used in the program.
            if( !pc.IsAnySet( CompositeConfigId.PLAYV ) ) {
                ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PlayV" );
            }
        }

        public override INyasmCode codegen( IServiceProvider provider ) {
            var code = new NyasmCodeCollection();

            // The operands are FBG, then the channel (8 when omitted), then the true-path
            // parameters.
            code.AddCode(
                new NyasmCommand(
                    FirmwareApi.ConditionPauseV,
                    new INyasmExpression[] { FBG, new NyasmNumberExpression( Channel == null ? 8 : Channel.Value, 16, 4 ) }.Concat( PathUtils.ConvertToPathParameter( provider, TruePath.Text ) ).ToArray()
                )
            );

            codegenFalsePath( code, provider );

            return code;
        }
    }
}
