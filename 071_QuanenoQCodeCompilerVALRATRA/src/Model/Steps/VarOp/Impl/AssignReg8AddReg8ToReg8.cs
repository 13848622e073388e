/*
 * Emits code that stores the sum of two REGISTER8 registers into a third. Codegen resolves a page
 * for each of the three registers through the "l"-suffixed name. It then builds one
 * M_QCI_VarAddVar command tagged with FirmwareApi.Var8Bit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AddReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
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

            // Three separate lookups are made even when the same register appears more than once.
            // For example, a target equal to source 1 yields the same page twice.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue + "l");
            var src1Reg = reg.GetRegisterByName(SourceOp1.RegisterValue + "l");
            var src2Reg = reg.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // After the width argument, each register is passed as a page followed by its
            // unsuffixed name: target, source 1, source 2. This is the same layout
            // AssignRegAddRegToReg uses with Var4Bit.
            return new NyasmCommand("M_QCI_VarAddVar",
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
