/*
 * Emits an M_QCI_DatSubVar macro call for a number-minus-register assignment into a register. It
 * is the 4-bit counterpart of the REGISTER8 version: it passes Var4Bit and looks registers up by
 * their plain names.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignDataSubRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.NUMBER; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get{return SymbolType.REGISTER;}
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue);

            // Argument order is width flag, target page, target name, the constant, then source
            // page and source name. The class derives from the plain binary base rather than the
            // commutative one used by the OR steps.
            return new NyasmCommand("M_QCI_DatSubVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), new NyasmIdentifierExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.NumberValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), new NyasmIdentifierExpression(SourceOp2.RegisterValue));
        }
    }
}
