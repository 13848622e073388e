/*
 * Emits the 8-bit M_QCI_VarSubVar call, subtracting one REGISTER8 from another into a REGISTER8
 * target. All three registers are resolved with "l" appended to find their pages. The arguments
 * are the width flag, then page-and-name pairs for the target, the first source and the second
 * source. The class uses the plain binary base rather than the commutative one used by the OR
 * steps.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8SubReg8ToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get{return SymbolType.REGISTER8;}
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourceOp1Reg = rs.GetRegisterByName(SourceOp1.RegisterValue + "l");
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_VarSubVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceOp1Reg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
