/*
 * Emits the 8-bit M_QCI_VarSubDat call for a REGISTER8 minus a constant into a REGISTER8 target.
 * Both registers get their pages from "l"-suffixed lookups and are emitted under their bare names.
 * The constant comes last.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8SubDataToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get{return SymbolType.NUMBER;}
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        /// <summary>
        /// This mirrors the 4-bit register version, differing only in the Var8Bit flag and the
        /// suffix on the lookups.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourceReg = rs.GetRegisterByName(SourceOp1.RegisterValue + "l");

            return new NyasmCommand("M_QCI_VarSubDat", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceReg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
