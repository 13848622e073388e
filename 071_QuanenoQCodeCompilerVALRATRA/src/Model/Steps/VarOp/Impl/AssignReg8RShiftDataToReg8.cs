/*
 * Emits the 8-bit M_QCI_VarRsDat macro call, shifting a REGISTER8 operand right by a constant into
 * a REGISTER8 target. The target and source pages come from name-plus-"l" lookups. The shift
 * count, SourceOp2.NumberValue, is placed last.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8RShiftDataToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        /// <summary>
        /// Arguments are the width flag, the target page and name, the source page and name, then
        /// the count.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();
            IOptionService os = provider.GetService<IOptionService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourceReg = rs.GetRegisterByName(SourceOp1.RegisterValue + "l");
            

            return new NyasmCommand("M_QCI_VarRsDat", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceReg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
