/*
 * Handles 8-bit register = 8-bit register + 8-bit register and emits M_QCI_VarAddVar with
 * FirmwareApi.Var8Bit followed by the three register values.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;

    internal class AssignReg8AddReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg8;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        /// <summary>
        /// Both source types are Reg8, so the commutative match and reordering keep the
        /// expression's own order, and the left operand becomes SourceOp1.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarAddVar",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue));
        }
    }
}
