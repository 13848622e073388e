/*
 * Builds an M_QCI_PySubDat macro call for a port minus a constant, stored in a port. It passes the
 * target port, the source port and the number, with no register lookup. It derives from the plain
 * binary base rather than the commutative one the OR steps use.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortSubDataToPort : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get{return SymbolType.NUMBER;}
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.PORT; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PySubDat", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
