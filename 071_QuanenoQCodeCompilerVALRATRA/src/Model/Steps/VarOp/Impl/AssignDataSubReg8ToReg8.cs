/*
 * Emits one M_QCI_DatSubVar macro call for an assignment where the first operand is a number and
 * both the second operand and the target are REGISTER8 symbols. The constant is written before the
 * register operand, and the Var8Bit flag selects the 8-bit form.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignDataSubReg8ToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.NUMBER; }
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
            // Pages are found by looking up the name with "l" appended, so a name N resolves
            // register Nl. The macro arguments still carry the bare name N.
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_DatSubVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), new NyasmIdentifierExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.NumberValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), new NyasmIdentifierExpression(SourceOp2.RegisterValue));
        }
    }
}
