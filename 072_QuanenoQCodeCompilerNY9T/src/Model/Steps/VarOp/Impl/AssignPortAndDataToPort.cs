/*
 * Emits Px_Py_AND_Data for a port target computed from a port and a number. This class only
 * supplies the required operand types and the command; the operands themselves are read through
 * TargetOp, SourceOp1 and SourceOp2 from the commutative base class.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.PORT;
        public override NY9TSymbolType RequiredSourceOp2Type { get; }
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Ports are passed by value with no page argument, so no register lookup is done.
            return new NyasmCommand("Px_Py_AND_Data",
                CodegenHelper.AsExpression(this.TargetOp.PortValue),
                CodegenHelper.AsExpression(this.SourceOp1.PortValue),
                CodegenHelper.AsExpression(this.SourceOp2.NumberValue));
        }
    }
}
