/*
 * Emits code that stores the AND of two REGISTER8 registers into a third. Each register's page is
 * looked up through its "l"-suffixed name. One M_QCI_VarAndVar command is built with
 * FirmwareApi.Var8Bit first.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AndReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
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
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Each operand needs its own page, so the three lookups are independent and their
            // order does not affect the result.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue + "l");
            var src1Reg = reg.GetRegisterByName(SourceOp1.RegisterValue + "l");
            var src2Reg = reg.GetRegisterByName(SourceOp2.RegisterValue + "l");
            // The page and name pairs follow in the order target, source 1, source 2. Only the
            // names are unsuffixed.
            return new NyasmCommand("M_QCI_VarAndVar",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(dstReg.Page), // Pointer
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(src1Reg.Page), // Pointer
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(src2Reg.Page), // Pointer
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));

        }

    }
}
