/*
 * Models a conditional step that emits an M_QCI_JmpVioPlayCh jump and then the false-path code
 * from the base class. The jump's operands are FBG, a channel value and the converted true-path
 * parameters. Validation requires at least one vio file, a supported channel when one is given,
 * and PLAYA set in the shared program config. The step sets no config flags of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    internal class StepConditionalActionCh : StepConditionalBase {
        public Operand Channel { get; set; }

        public override void collectInformation( IServiceProvider provider ) {
            base.collectInformation( provider );
        }

        /// <summary>
        /// The base checks run first, so their errors are added to ec before this step's own
        /// errors.
        /// </summary>
        public override void validate( IErrorCollect ec, IServiceProvider provider ) {
            base.validate( ec, provider );

            var pc = provider.GetService< IProgramConfig >();
            // Reports NoVioFilesFound at the step's location when the vio file service lists no
            // files at all.
            if( 0 == provider.GetService< IVioFileService >().AllVioFiles.Count() ) {
                ec.Add( Location, QCodeErrorId.NoVioFilesFound );
            }

            // Channel is optional and is only checked when present; a missing channel is never
            // reported as an error.
            if( Channel != null ) {
                ParameterRules.Apply( ParameterRules.IsChannel( Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel ), Channel ).PopulateTo( ec );
            }

            if( !pc.IsAnySet( CompositeConfigId.PLAYA ) ) {
                ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PlayA" );
            }
        }

        public override INyasmCode codegen( IServiceProvider provider ) {
            var code = new NyasmCodeCollection();

            // The operands are FBG, then the channel, then the true-path parameters. A null
            // channel gives 8; otherwise the 1-based number is reduced by one, so channel 3 gives
            // 2.
            code.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpVioPlayCh",
                    new INyasmExpression[] { FBG, new NyasmNumberExpression( Channel == null ? 8 : Channel.NumberValue-1, 16, 4 ) }.Concat( PathUtils.ConvertToPathParameter( provider, TruePath.Text ) ).ToArray()
                )
            );

            // The false-path code is appended to the same collection, so it comes after the jump
            // command.
            codegenFalsePath( code, provider );

            return code;
        }

        /// <summary>
        /// The step may not appear in any of these six path types.
        /// </summary>
        protected override IEnumerable< PathType > ForbiddenInPaths {
            get { return new[] { PathType.NotificationHandler, PathType.MagnifyHandler, PathType.ReaderHandler, PathType.MinimizeHandler, PathType.PerpetualPath, PathType.TerminalRule }; }
        }
    }
}
