/*
 * Handles a conditional checksum step. On top of the base conditional setup it turns on the
 * CHECKSUM config flag and is rejected inside an interrupt. Its code is the shared conditional
 * body built around Checksum_E_Label, followed by the false path.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepConditionalChecksum : StepConditionalBase
    {
        public StepConditionalChecksum()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            programConfig.Set(ConfigId.CHECKSUM);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "checksum?path");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var rtn = new NyasmCodeCollection()
                .AddCode(
                    codegenBody(provider, "Checksum_E_Label")
               );
            // codegenFalsePath appends to the same collection after the body, so false-path code
            // always follows the checksum command.
            codegenFalsePath(rtn, provider);
            return rtn;
        }
        /// <summary>
        /// All five path types listed here are refused for this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };
    }
}
