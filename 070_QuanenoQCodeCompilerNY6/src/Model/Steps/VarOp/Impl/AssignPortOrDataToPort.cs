/*
 * Turns an assignment whose target and first source are ports into one M_QCI_PyOrDat Nyasm
 * command. The type properties declare the operand kinds this step is built for. Codegen passes
 * the target port, the source port and the second source's number, in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortOrDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The second source is read through NumberValue, while both ports go through
            // PortValue.
            return new NyasmCommand("M_QCI_PyOrDat", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Port;
    }
}
