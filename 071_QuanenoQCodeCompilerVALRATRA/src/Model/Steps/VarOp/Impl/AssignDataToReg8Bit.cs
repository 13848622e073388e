/*
 * Compiles an assignment of a constant to one bit of an 8-bit register. Validate accepts only 0 or
 * 1. Codegen looks up the register's page and emits M_QCI_BitToVarb in the Var8Bit form, with the
 * page, the register name, the bit index and the value.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignDataToReg8Bit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.NUMBER; }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Any value other than exactly 0 or 1, such as 2, is reported at the source operand's
            // location.
            if (SourceOp.NumberValue != 0 && SourceOp.NumberValue != 1)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.OnlyZeroOrOneAllowedToAssignToRegister8Bit);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // The page comes from the register name with an "l" appended, so a register X is
            // looked up as Xl. The emitted command still carries the plain name X and the bit
            // index.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_BitToVarb",
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.NumberValue)
            );
        }
    }
}
