/*
 * Compiles copying a bit of an 8-bit register into a bit of a register, with no Validate override.
 * Codegen resolves the target page by plain name and the source page by the "l"-suffixed name. It
 * then emits M_QCI_VarbToVarb in the VarMix form, with the target page, name and bit followed by
 * the source page, name and bit.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToRegBit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // Only the 8-bit source takes the "l" suffix. As in AssignRegBitToReg8Bit, pairing one
            // plain lookup with one suffixed lookup goes with the VarMix argument.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue + "l");

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarbToVarb",
                FirmwareApi.VarMix,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(sourceReg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            );
        }
    }
}
