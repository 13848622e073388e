/*
 * Emits the 8-bit form of M_QCI_VarOrDat for a REGISTER8 operand combined with a constant into a
 * REGISTER8 target. Each page comes from looking up the register name with "l" appended, while the
 * emitted names stay bare.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8OrDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.NUMBER; }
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
            Register sourceReg = rs.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // This is the same macro as the 4-bit register version; only the Var8Bit flag and the
            // suffixed page lookups differ.
            return new NyasmCommand("M_QCI_VarOrDat", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceReg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
