/*
 * Assigns a constant to one bit of a register: Validate accepts only 0 or 1, and Codegen emits
 * Ri@n_0 or Ri@n_1 with the register's page, its name and the bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataToRegBit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.AssinmentBit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Number;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (SourceOp.NumberValue != 0 && SourceOp.NumberValue != 1)
                ec.Add(SourceOp.Location, QCodeErrorId.BitValueMustBe0Or1);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // The bit form keeps the plain register name for lookup; the bit index travels
            // separately as RegisterBitValue.
            var reg = register.GetRegisterByName(TargetOp.RegisterValue);

            // Only the lowest bit picks the command, so 2 would clear the bit and 3 would set it;
            // Validate reports both, so valid input maps 0 to Ri@n_0 and 1 to Ri@n_1.
            if ((SourceOp.NumberValue & 1) == 0)
                return new NyasmCommand("Ri@n_0", new INyasmExpression[]
                {
                    CodegenHelper.AsPageExpression(reg.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
                });

            return new NyasmCommand("Ri@n_1", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
            });
        }
    }
}
