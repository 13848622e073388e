/*
 * Models an assignment that combines a port with a register and writes the result to a port. The
 * three Required* properties fix the operand kinds as port, register and port, and Codegen reads
 * PortValue or RegisterValue to match, emitting M_QCI_PyAndVar with the target first.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 포트 X3And2_Y1And2
    /// </summary>
    internal class AssignPortAndRegToPort : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PyAndVar",
                TargetOp.PortValue.AsExpression(),
                SourceOp1.PortValue.AsExpression(),
                SourceOp2.RegisterValue.AsExpression());
        }
    }
}
