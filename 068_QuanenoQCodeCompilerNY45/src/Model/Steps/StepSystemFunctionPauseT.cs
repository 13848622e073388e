/*
 * Represents the PauseT call. Collecting information marks the program config as using PauseT.
 * Validation rejects use inside an interrupt and on any chip group other than C_2048by1536_20MHz.
 * Code generation emits a bare PauseT command with no arguments.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionPauseT : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();

            // The flag is only ever set here, so one PauseT anywhere in the program keeps it true.
            config.hasPauseT = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            if (InInterrupt)
                ec.Add(Location, QCodeErrorId.ErrorApiInInterrupt, "PauseT");

            if (os.ChipGroup != ChipGroup.C_2048by1536_20MHz)
                ec.Add(Location, QCodeErrorId.ErrorPauseResumeTNot2048By1536By20MHz);
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("PauseT");
        }
    }
}
