/*
 * Models a resume step on a channel. It records which action channel is used, requires earlier
 * play and pause configuration, and emits one M_QCI_ResumeA command. collectInformation sets a
 * per-channel flag. validate only reads flags that are already present in the shared program
 * config. The command carries only the channel value, with no FBG operand.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
        internal class StepResumeA : StepSystemFunction {
            public Operand Channel { get; set; }

            public override void collectInformation( IServiceProvider provider ) {
                var pc = provider.GetService< IProgramConfig >();

                // Only the values 1 through 8 set a flag, ACTION_CH1 through ACTION_CH8. A null
                // channel or any other number leaves the config unchanged, and the base collection
                // is not called.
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

                // Any channel outside the supported action channels is reported through
                // ParameterRules; this method does not call the base validation.
                if( Channel != null ) {
                    ParameterRules.Apply( ParameterRules.IsChannel( Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel ), Channel ).PopulateTo( ec );
                }

                // Resume is rejected unless some PLAYA variant has been configured.
                if( !pc.IsAnySet( CompositeConfigId.PLAYA ) ) {
                    ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PlayA" );
                }

                // Any one of the four pause flags is enough to allow resume; the error text names
                // both pause forms.
                if( !pc.IsAnySet( ConfigId.PAUSEA, ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2 ) ) {
                    ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PauseA / Pause" );
                }
            }

            public override INyasmCode codegen( IServiceProvider provider ) {
                // Emits a single command rather than a collection. A null channel gives 8, and
                // channel 1 gives 0.
                return new NyasmCommand(
                    "M_QCI_ResumeA",
                    new NyasmNumberExpression( Channel == null ? 8 : Channel.NumberValue-1, 16, 4 )
                );
            }

            /// <summary>
            /// The step is forbidden in these six path types.
            /// </summary>
            protected override IEnumerable< PathType > ForbiddenInPaths {
                get { return new[] { PathType.NotificationHandler, PathType.MagnifyHandler, PathType.ReaderHandler, PathType.MinimizeHandler, PathType.PerpetualPath, PathType.TerminalRule }; }
            }
        }
    }
