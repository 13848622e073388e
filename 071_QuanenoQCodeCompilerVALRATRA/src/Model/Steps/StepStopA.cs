/*
 * Models a stop step on a channel. It mirrors the resume step but has no pause requirement, and
 * its command includes FBG. collectInformation turns channel numbers 1 through 8 into ACTION_CH1
 * through ACTION_CH8 flags in the shared program config. validate checks the channel when one is
 * given and requires PLAYA. codegen emits one M_QCI_StopA command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    internal class StepStopA : StepSystemFunction {
        public Operand Channel { get; set; }

        public override void collectInformation( IServiceProvider provider ) {
            var pc = provider.GetService< IProgramConfig >();

            // A null channel sets no ACTION_CH flag, and neither does a number outside 1 to 8; the
            // switch has no default case.
            if( Channel != null ) {
                switch( Channel.NumberValue ) {
                    case 1:
                        pc.Set( ConfigId.ACTION_CH1 );
                        break;
                    case 2:
                        pc.Set( ConfigId.ACTION_CH2 );
                        break;
                    case 3:
                        pc.Set( ConfigId.ACTION_CH3 );
                        break;
                    case 4:
                        pc.Set( ConfigId.ACTION_CH4 );
                        break;
                    case 5:
                        pc.Set( ConfigId.ACTION_CH5 );
                        break;
                    case 6:
                        pc.Set( ConfigId.ACTION_CH6 );
                        break;
                    case 7:
                        pc.Set( ConfigId.ACTION_CH7 );
                        break;
                    case 8:
                        pc.Set( ConfigId.ACTION_CH8 );
                        break;
                }
            }
        }

        public override void validate( IErrorCollect ec, IServiceProvider provider ) {
            var pc = provider.GetService< IProgramConfig >();

            // The channel rule only runs when a channel was given, so an out-of-range number is
            // reported here even though the collection step skipped it.
            if( Channel != null ) {
                ParameterRules.Apply( ParameterRules.IsChannel( Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel ), Channel ).PopulateTo( ec );
            }

            // Stopping is only allowed when some PLAYA configuration is present.
            if( !pc.IsAnySet( CompositeConfigId.PLAYA ) ) {
                ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PlayA" );
            }
        }

        public override INyasmCode codegen( IServiceProvider provider ) {
            // The operands are FBG and then the channel value: null gives 8, and channel 8 gives
            // 7.
            return new NyasmCommand(
                "M_QCI_StopA", FBG,
                new NyasmNumberExpression( Channel == null ? 8 : Channel.NumberValue-1, 16, 4 )
            );
        }

        /// <summary>
        /// The step may not appear in any of these six path types.
        /// </summary>
        protected override IEnumerable< PathType > ForbiddenInPaths {
            get { return new[] { PathType.NotificationHandler, PathType.MagnifyHandler, PathType.ReaderHandler, PathType.MinimizeHandler, PathType.PerpetualPath, PathType.TerminalRule }; }
        }
    }
}
