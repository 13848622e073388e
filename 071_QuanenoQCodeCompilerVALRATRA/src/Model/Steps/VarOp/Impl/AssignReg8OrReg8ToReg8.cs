/*
 * Emits the 8-bit M_QCI_VarOrVar macro call, combining two REGISTER8 operands into a REGISTER8
 * target. Three lookups, each on the name plus "l", supply the pages. The command then lists the
 * width flag, followed by a page-and-name pair for the target, the first source and the second
 * source.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8OrReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            // For a name N, the page comes from register Nl, but the argument passed is N itself.
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourceOp1Reg = rs.GetRegisterByName(SourceOp1.RegisterValue + "l");
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_VarOrVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceOp1Reg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
