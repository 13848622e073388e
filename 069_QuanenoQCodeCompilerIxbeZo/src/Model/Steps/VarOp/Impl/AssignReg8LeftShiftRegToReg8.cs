/*
 * Generates an 8-bit left shift of a Reg8 register by an amount held in a register, storing the
 * result in a Reg8 target. The base class handles matching; this class fixes the operand types and
 * the macro.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8LeftShiftRegToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;

        /// <summary>
        /// The shift amount comes from a plain register rather than a constant.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Both the source and the shift amount are passed as register numbers through
            // RegisterValue.
            return new NyasmCommand("M_QCI_VarLsVar", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
