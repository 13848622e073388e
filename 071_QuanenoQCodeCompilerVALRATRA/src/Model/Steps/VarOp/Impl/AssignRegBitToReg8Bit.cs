/*
 * Compiles copying a register bit into one bit of an 8-bit register, with no Validate override.
 * Codegen looks up the target page with "l" appended and the source page by plain name. It then
 * emits M_QCI_VarbToVarb in the VarMix form: target page, name and bit first, then source page,
 * name and bit.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegBitToReg8Bit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // This mirrors AssignReg8BitToRegBit. Here the target is the 8-bit side, so the target
            // is the one resolved with the suffix.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue + "l");
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue);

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
