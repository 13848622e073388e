/*
 * Copies one bit of a register into one bit of another register by emitting Ri@n_Rj@n.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegBitToRegBit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.AssinmentBit;

        protected override SymbolType RequiredSourceOpType => SymbolType.AssinmentBit;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // Both operands are single registers, so each needs only one lookup by plain name to
            // get its page.
            var targetR = register.GetRegisterByName(TargetOp.RegisterValue);

            var sourceR = register.GetRegisterByName(SourceOp.RegisterValue);

            // Each side gives its page, register name and bit index, target first; the bit indexes
            // come from RegisterBitValue, not from the register name.
            return new NyasmCommand("Ri@n_Rj@n", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetR.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),

                CodegenHelper.AsPageExpression(sourceR.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            });
        }
    }
}
