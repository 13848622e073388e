/*
 * Models a conditional step that emits an M_QCI_JmpVioPauseCh jump on a channel, followed by the
 * false-path code from the base class. Its checks match the play-channel conditional: at least one
 * vio file, a supported channel when given, and PLAYA set. The base validation runs last. The
 * class defines no forbidden path types of its own.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    internal class StepConditionalPauseA : StepConditionalBase {
        public Operand Channel { get; set; }

        public override void collectInformation( IServiceProvider provider ) {
            base.collectInformation( provider );
        }

        /// <summary>
        /// This step's errors are added to ec before the base validation adds its own, which
        /// reverses the usual order.
        /// </summary>
        public override void validate( IErrorCollect ec, IServiceProvider provider ) {
            var pc = provider.GetService< IProgramConfig >();
            if( 0 == provider.GetService< IVioFileService >().AllVioFiles.Count() ) {
                ec.Add( Location, QCodeErrorId.NoVioFilesFound );
            }

            // A null channel skips the channel rule and falls back to 8 when code is generated.
            if( Channel != null ) {
                ParameterRules.Apply( ParameterRules.IsChannel( Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel ), Channel).PopulateTo( ec );
            }

            if( !pc.IsAnySet( CompositeConfigId.PLAYA ) ) {
                ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PlayA" );
            }

            base.validate( ec, provider );
        }

        public override INyasmCode codegen( IServiceProvider provider ) {
            var code = new NyasmCodeCollection();

            code.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpVioPauseCh",
                    new INyasmExpression[] { FBG, new NyasmNumberExpression( Channel == null ? 8 : Channel.NumberValue-1, 16, 4 ) }.Concat( PathUtils.ConvertToPathParameter( provider, TruePath.Text ) ).ToArray()
                )
            );

            codegenFalsePath( code, provider );

            return code;
        }
    }
}
