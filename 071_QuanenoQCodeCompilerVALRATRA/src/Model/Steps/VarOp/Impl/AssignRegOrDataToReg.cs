/*
 * Emits the 4-bit M_QCI_VarOrDat call for a register combined with a constant into a register
 * target. The target and source are resolved by plain name to get their pages. The command lists
 * Var4Bit, the target page and name, the source page and name, then the constant. It shares its
 * macro name with the REGISTER8 variant.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.NUMBER; }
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
            Register sourceReg = rs.GetRegisterByName(SourceOp1.RegisterValue);

            return new NyasmCommand("M_QCI_VarOrDat", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceReg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
