/*
 * Emits M_QCI_VarXorDat for a Variable XOR number stored in a Variable, with FirmwareApi.Var4Bit
 * as the first argument.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>var = var(x) XOR n</code>
    /// </summary>
    class AssignRegXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Variable;
        /// <summary>
        /// This has no initializer, so it holds SymbolType's default value; Codegen reads the
        /// operand through NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Variable;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Only this first argument differs from the AssignReg8XorDataToReg8 call, which passes
            // FirmwareApi.Var8Bit.
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_VarXorDat",
                new[]{
                    FirmwareApi.Var4Bit,
                    TargetOp.RegisterValue.AsExpression(),
                    SourceOp1.RegisterValue.AsExpression(),
                    SourceOp2.NumberValue.AsExpression()
                });

            return cb;
        }
    }
}
