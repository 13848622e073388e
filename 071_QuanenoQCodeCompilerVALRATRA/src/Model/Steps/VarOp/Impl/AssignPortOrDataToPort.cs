/*
 * Builds an M_QCI_PyOrDat macro call for a port-or-number assignment whose target is a port. No
 * register service is needed, because all three operands are written directly as port values or a
 * number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortOrDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.NUMBER; }
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.PORT; }
        }

        /// <summary>
        /// Arguments are the target port, the source port, then the constant, in that order.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PyOrDat", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
