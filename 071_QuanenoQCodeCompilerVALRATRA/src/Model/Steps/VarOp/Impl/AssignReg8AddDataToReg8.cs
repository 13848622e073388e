/*
 * Emits code that stores the sum of an 8-bit-typed register and a number into a REGISTER8
 * register. The overrides require REGISTER8 for the target and the first source and Number for the
 * second. Codegen resolves pages for both registers and builds an M_QCI_VarAddDat command tagged
 * with FirmwareApi.Var8Bit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AddDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.Number; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // For REGISTER8 operands the lookup name is the register name with "l" appended. The
            // emitted name argument stays unsuffixed, so only the Page comes from the suffixed
            // entry.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue + "l");
            var srcReg = reg.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // The macro name is shared with AssignRegAddDataToReg. Only the leading
            // FirmwareApi.Var8Bit argument and the "l" lookups distinguish this form from that
            // one's Var4Bit.
            return new NyasmCommand("M_QCI_VarAddDat",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(dstReg.Page), // Pointer
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(srcReg.Page), // Pointer
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

    }
}
