/*
 * Emits M_QCI_PyAddDat for an assignment into a port, passing the target port, the source port and
 * the other operand's number value in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortAddDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // SourceOp1 is the port here even when it was written second, because the commutative
            // base reorders the operands.
            return new NyasmCommand("M_QCI_PyAddDat", CodegenHelper.AsExpression(TargetOp.PortValue)
                        , CodegenHelper.AsExpression(SourceOp1.PortValue)
                        , CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

    }
}
