/*
 * Conditional step that tests a voice channel. validate reports NotSupport1 unless the chip family
 * is NY7A, and checks Channel against the supported voice channels. codegen emits one
 * M_QCI_JmpPlayCh for the true path, followed by the shared false-path code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

using Quaneno.QCode.Compiler.Validators;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    /// <summary>
    /// Conditional that tests whether a voice channel is in use. It is reported as unsupported
    /// unless the chip family is VALRATRA.
    /// </summary>
    class StepConditionalChUsed : StepConditionalBase {

        public StepConditionalChUsed() {
        }

        public Operand Channel { get; set; }

        /// <summary>
        /// Adds nothing to the base, which gathers information from both nested branches.
        /// </summary>
        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);

            // 対応するチップファミリーか検査
            var cs = provider.GetService<IOptionService>();
            if (cs.ChipFamily != ChipFamily.NY7A) {
                ec.Add(
                    this.Location,
                    QCodeErrorId.NotSupport1
                    );
            }
            // The channel rule runs only when a Channel was given; a missing Channel passes here,
            // and codegen then uses 8.
            if(this.Channel != null) {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(
                        Info.SupportedVoiceChannels,
                        Info.VoiceChannelsText_NumberOrChannel
                        ),
                    this.Channel
                    ).PopulateTo(ec);
            }
        }

        /// <summary>
        /// The channel operand is NumberValue minus one, so channel 3 becomes 2, or 8 when no
        /// Channel is given. The true path's parameters come from PathUtils, so TruePath must be
        /// set.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {
            var result = new NyasmCodeCollection();
            result.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpPlayCh",
                    Enumerable.Concat(
                    new INyasmExpression[] { FBG, new NyasmNumberExpression(this.Channel == null ? 8 : this.Channel.NumberValue - 1, 16, 4) },
                    PathUtils.ConvertToPathParameter(provider, this.TruePath.Text)
                    ).ToArray()
                    )
                );
            this.codegenFalsePath(result, provider);
            return result;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.AZUBAND, PathType.BGM, PathType.EFFECT, PathType.RADIO, PathType.VIBRATION, PathType.JINGLE };
            }
        }
    }
}
