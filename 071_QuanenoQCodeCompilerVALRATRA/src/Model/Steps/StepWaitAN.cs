/*
 * Models a wait step on a channel. It records wait flags per group in the shared program config
 * and emits one M_QCI_WaitAN command. In collectInformation, each group whose flag is true among
 * IsBg1, IsBg2 and IsFg gets its WAITA_N flag. Any of that group's PLAYV, PLAYM or PLAYA flags
 * that are already set gain the matching S flag. A missing channel also sets ALL_WAITA_N. validate
 * checks only the channel and PLAYA.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
        internal class StepWaitAN:StepSystemFunction {
            public Operand Channel { get; set; }

            public override void collectInformation( IServiceProvider provider ) {
                var pc = provider.GetService< IProgramConfig >();

                // The three groups are tested independently, so a step that reports several of
                // them sets flags for each one.
                if( IsBg1 ) {
                    pc.Set( ConfigId.BG1_WAITA_N );

                    // The S flags depend on the play flags present when this step is collected, so
                    // play flags set later by other steps get no S flag from here.
                    if( pc.IsAnySet( ConfigId.BG1_PLAYV ) ) {
                        pc.Set( ConfigId.BG1_PLAYVS );
                    }

                    if( pc.IsAnySet( ConfigId.BG1_PLAYM ) ) {
                        pc.Set( ConfigId.BG1_PLAYMS );
                    }

                    if( pc.IsAnySet( ConfigId.BG1_PLAYA ) ) {
                        pc.Set( ConfigId.BG1_PLAYAS );
                    }
                }

                if( IsBg2 ) {
                    pc.Set( ConfigId.BG2_WAITA_N );

                    if( pc.IsAnySet( ConfigId.BG2_PLAYV ) ) {
                        pc.Set( ConfigId.BG2_PLAYVS );
                    }

                    if( pc.IsAnySet( ConfigId.BG2_PLAYM ) ) {
                        pc.Set( ConfigId.BG2_PLAYMS );
                    }

                    if( pc.IsAnySet( ConfigId.BG2_PLAYA ) ) {
                        pc.Set( ConfigId.BG2_PLAYAS );
                    }
                }

                if( IsFg ) {
                    pc.Set( ConfigId.FG_WAITA_N );

                    if( pc.IsAnySet( ConfigId.FG_PLAYV ) ) {
                        pc.Set( ConfigId.FG_PLAYVS );
                    }

                    if( pc.IsAnySet( ConfigId.FG_PLAYM ) ) {
                        pc.Set( ConfigId.FG_PLAYMS );
                    }

                    if( pc.IsAnySet( ConfigId.FG_PLAYA ) ) {
                        pc.Set( ConfigId.FG_PLAYAS );
                    }
                }

                // A null channel means all channels, so ALL_WAITA_N is set in addition to any
                // group flags.
                if( Channel == null ) {
                    pc.Set( ConfigId.ALL_WAITA_N );
                }
            }

            public override void validate( IErrorCollect ec, IServiceProvider provider ) {
                var pc = provider.GetService< IProgramConfig >();

                // Only a given channel is checked against the supported action channels.
                if( Channel != null ) {
                    ParameterRules.Apply( ParameterRules.IsChannel( Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel ), Channel ).PopulateTo( ec );
                }

                if( !pc.IsAnySet( CompositeConfigId.PLAYA ) ) {
                    ec.Add( Location, QCodeErrorId.NotAllowedWithout, "PlayA" );
                }
            }

            public override INyasmCode codegen( IServiceProvider provider ) {
                // Uses CodegenHelper.AsExpression rather than NyasmNumberExpression. The values
                // are the same as elsewhere: null gives 8, and channel 2 gives 1.
                return new NyasmCommand(
                    "M_QCI_WaitAN", FBG, Channel == null ? CodegenHelper.AsExpression( 8 ) : CodegenHelper.AsExpression( Channel.NumberValue - 1 )
                );
            }

            /// <summary>
            /// The step is forbidden in the same six path types as the other action-channel steps.
            /// </summary>
            protected override IEnumerable< PathType > ForbiddenInPaths {
                get { return new[] { PathType.NotificationHandler, PathType.MagnifyHandler, PathType.ReaderHandler, PathType.MinimizeHandler, PathType.PerpetualPath, PathType.TerminalRule }; }
            }
        }
    }
