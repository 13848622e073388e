/*
 * Combines two registers into a register target, all three of kind Reg, and emits one
 * M_QCI_VarAndVar instruction with the target register ahead of both sources.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 레지스터 X3And2_Y1And2
    /// </summary>
    internal class AssignRegAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Var4Bit is the only output difference from AssignReg8AndReg8ToReg8, which sends
            // Var8Bit for Var-kind operands.
            return new NyasmCommand("M_QCI_VarAndVar",
                FirmwareApi.Var4Bit,
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.RegisterValue.AsExpression(),
                SourceOp2.RegisterValue.AsExpression());
        }
    }
}
