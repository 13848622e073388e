/*
 * Combines a port and a register into a register target. The operand kinds are port, register and
 * register, and Codegen emits M_QCI_PxAndVar with the target register, source port and source
 * register in that order. It differs from the port-target variant only in the target kind and the
 * mnemonic.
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
    internal class AssignPortAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PxAndVar",
                TargetOp.RegisterValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                SourceOp2.RegisterValue.AsExpression());
        }
    }
}
