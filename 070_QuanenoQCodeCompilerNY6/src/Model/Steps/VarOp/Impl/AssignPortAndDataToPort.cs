/*
 * Emits M_QCI_PyAndDat for an assignment into a port, passing the target port, the source port and
 * the other operand's number value in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortAndDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The port is SourceOp1 here, because the commutative base moves it there when it was
            // written second.
            return new NyasmCommand("M_QCI_PyAndDat", CodegenHelper.AsExpression(TargetOp.PortValue)
                        , CodegenHelper.AsExpression(SourceOp1.PortValue)
                        , CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

    }
}
