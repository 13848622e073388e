/*
 * Compiles an assignment of a constant to a single bit of a register, using the Var4Bit form of
 * M_QCI_BitToVarb. Validate allows only 0 or 1. Codegen resolves the register's page by its plain
 * name and passes the page, the name, the bit index and the value.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignDataToRegBit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.NUMBER; }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Values other than 0 or 1 are reported at the source operand's location with the
            // register-bit error id.
            if (SourceOp.NumberValue != 0 && SourceOp.NumberValue != 1)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.OnlyZeroOrOneAllowedToAssignToRegisterBit);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // Unlike the 8-bit variants, this lookup uses the register name exactly as written,
            // with no "l" appended.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue);

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_BitToVarb",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.NumberValue)
            );
        }
    }
}
