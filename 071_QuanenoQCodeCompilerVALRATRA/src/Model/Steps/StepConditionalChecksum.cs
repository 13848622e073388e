/*
 * Models a conditional step that emits an M_QCI_JmpChecksum jump, followed by the false-path code
 * from the base class. The jump's operands are FBG, the checksum label expression and the
 * converted true-path parameters. During information collection it also records CHECKSUM in the
 * shared program config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    internal class StepConditionalChecksum : StepConditionalBase {
        public override INyasmCode codegen( IServiceProvider provider ) {
            var code = new NyasmCodeCollection();

            code.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpChecksum",
                    new INyasmExpression[] { FBG, CodegenHelper.AsExpression( CodegenCommand.ChecksumLabelName ) }.Concat( PathUtils.ConvertToPathParameter( provider, TruePath.Text ) ).ToArray()
                )
            );

            codegenFalsePath( code, provider );

            return code;
        }

        public override void collectInformation( IServiceProvider provider ) {
            base.collectInformation( provider );

            var pc = provider.GetService< IProgramConfig >();

            // Every instance sets this flag after the base collection runs, so several checksum
            // steps set it repeatedly.
            pc.Set( ConfigId.CHECKSUM );
        }

        public override void validate( IErrorCollect ec, IServiceProvider provider ) {
            base.validate( ec, provider );
        }

        /// <summary>
        /// The step is forbidden in the same six path types as the other action-channel steps.
        /// </summary>
        protected override IEnumerable< PathType > ForbiddenInPaths {
            get { return new[] { PathType.NotificationHandler, PathType.MagnifyHandler, PathType.ReaderHandler, PathType.MinimizeHandler, PathType.PerpetualPath, PathType.TerminalRule }; }
        }
    }
}
