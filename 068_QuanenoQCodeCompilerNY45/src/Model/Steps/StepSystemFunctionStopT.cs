/*
 * Represents the StopT call with an optional Thread operand. Collecting information flags
 * hasStopT. Validation reports a chip error for NY21 or for any group other than
 * C_2048by1536_20MHz, and only otherwise checks the operand with IsThread. Code generation emits
 * StopT with one numeric argument.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionStopT : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var c = provider.GetService<IProgramConfig>();
            c.hasStopT = true;
        }

        /// <summary>
        /// This operand is optional. When it is null, codegen falls back to the default argument.
        /// </summary>
        public Operand Thread { get; set; }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            if (InInterrupt)
                ec.Add(Location, QCodeErrorId.ErrorApiInInterrupt, "StopT");

            if (os.ChipFamily == Quaneno.Core.ChipFamily.NY21 ||
                os.ChipGroup != ChipGroup.C_2048by1536_20MHz)
            {
                ec.Add(Location, QCodeErrorId.ErrorPauseResumeTNot2048By1536By20MHz);
            }
            else
            {
                // Operand rules run only when the chip check passed, so an unsupported chip
                // produces just the single chip error.
                if (Thread != null)
                    ParameterRules.Apply(
                        ParameterRules.IsThread(),
                        Thread).PopulateTo(ec);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            // Without a Thread, the argument is the constant 3. Otherwise it is the operand's
            // NumberValue.
            return new NyasmCommand("StopT",
               Thread == null ? CodegenHelper.AsExpression(3) :
                                CodegenHelper.AsExpression(Thread.NumberValue));
        }


    }
}
