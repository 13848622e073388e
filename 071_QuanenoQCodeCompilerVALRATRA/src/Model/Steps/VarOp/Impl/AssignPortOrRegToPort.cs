/*
 * Produces an M_QCI_PyOrVar macro call in which a port and a register are combined into a port.
 * The register service supplies the page of the second source, which is the only register operand.
 * The target and the first source are written as port values.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortOrRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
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

            // Argument order is target port, source port, register page, register name.
            return new NyasmCommand("M_QCI_PyOrVar", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
