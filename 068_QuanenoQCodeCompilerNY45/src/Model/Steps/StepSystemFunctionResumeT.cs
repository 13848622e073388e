/*
 * Represents the ResumeT call. It is checked and emitted like PauseT: validation rejects interrupt
 * context and any chip group other than C_2048by1536_20MHz, and code generation emits a bare
 * ResumeT command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionResumeT : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();

            // ResumeT also sets hasPauseT, so PauseT support is flagged even when the program
            // never calls PauseT itself.
            config.hasPauseT = true;
            config.hasResumeT = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            if (InInterrupt)
                ec.Add(Location, QCodeErrorId.ErrorApiInInterrupt, "ResumeT");

            if (os.ChipGroup != ChipGroup.C_2048by1536_20MHz)
                ec.Add(Location, QCodeErrorId.ErrorPauseResumeTNot2048By1536By20MHz);
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("ResumeT");
        }
    }
}
