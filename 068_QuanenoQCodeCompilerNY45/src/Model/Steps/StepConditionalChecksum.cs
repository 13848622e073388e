/*
 * Models a conditional checksum step: code generation emits the Checksum_E_Label body followed by
 * the false path, and information collection sets hasChecksum on the shared program configuration.
 * Validation adds nothing beyond the base checks.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// @checksum
    /// </summary>
    class StepConditionalChecksum : StepConditionalBase, IUsageRestrictedStep
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(codegenBody(provider, "Checksum_E_Label", false))
                .AddCode(codegenFalsePath(provider));
        }
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig info = provider.GetService<IProgramConfig>();
            // The base collection runs first, and hasChecksum is set after it on the configuration
            // fetched before the call.
            base.collectInformation(provider);
            info.hasChecksum = true;
        }
        protected override IEnumerable<PathType> ForbiddenPaths => new[] { PathType.Action, PathType.Picture};
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
        }
    }
}
