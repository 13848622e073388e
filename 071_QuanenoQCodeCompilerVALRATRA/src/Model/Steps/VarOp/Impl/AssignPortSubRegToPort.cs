/*
 * Produces an M_QCI_PySubVar macro call for a port minus a register, stored in a port. Only the
 * subtracted register is resolved, to get its page. The target and source ports go in as values
 * ahead of that register's page and name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortSubRegToPort : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get{return SymbolType.REGISTER;}
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.PORT; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("M_QCI_PySubVar", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
