/*
 * Emits M_QCI_VarXorDat for an XOR of an 8-bit variable with a number, stored in an 8-bit
 * variable.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning <code>var8(x) = var8(y) XOR n</code>
    /// </summary>
    class AssignReg8XorDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Variable8;
        /// <summary>
        /// This has no initializer, so it holds SymbolType's default value; the operand is emitted
        /// through NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override SymbolType RequiredTargetType { get; } = SymbolType.Variable8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The leading FirmwareApi.Var8Bit argument is the only difference from
            // AssignRegXorDataToReg, which emits the same macro name with FirmwareApi.Var4Bit.
            NyasmCommand cb = new NyasmCommand(
                "M_QCI_VarXorDat",
                new[]{
                    FirmwareApi.Var8Bit,
                    TargetOp.RegisterValue.AsExpression(),
                    SourceOp1.RegisterValue.AsExpression(),
                    SourceOp2.NumberValue.AsExpression()
                });

            return cb;
        }
    }
}
