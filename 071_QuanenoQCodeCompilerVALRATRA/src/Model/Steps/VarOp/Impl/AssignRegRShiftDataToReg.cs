/*
 * Emits the 4-bit M_QCI_VarRsDat call, shifting a register right by a constant into a register
 * target. The target and source pages come from plain-name lookups, and the shift count from
 * SourceOp2.NumberValue is the last argument. The 8-bit counterpart differs only in the width flag
 * and the "l" suffix on its lookups.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegRShiftDataToReg : AbstractBinaryOperandAssignCommand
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
            IRegisterService rs = provider.GetService<IRegisterService>();
            IOptionService os = provider.GetService<IOptionService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            Register sourceReg = rs.GetRegisterByName(SourceOp1.RegisterValue);
            

            return new NyasmCommand("M_QCI_VarRsDat", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceReg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
