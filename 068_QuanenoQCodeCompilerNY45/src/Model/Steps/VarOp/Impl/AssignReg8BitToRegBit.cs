/*
 * Copies one bit of an 8-bit variable into one bit of a single register by emitting Ri@n_Xj@n.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8BitToRegBit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.AssinmentBit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Assinment8BitBit;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // The target is a single register, so one lookup by its plain name gives its page.
            var targetR = register.GetRegisterByName(TargetOp.RegisterValue);

            // The source is split into its h and l registers, and each one needs its own page.
            var sourceH = register.GetRegisterByName(SourceOp.RegisterValue + "h");
            var sourceL = register.GetRegisterByName(SourceOp.RegisterValue + "l");

            // The target's page, name and bit are followed by the source's high page and name, its
            // low page and name, and then its bit index, all with lowercase suffixes.
            return new NyasmCommand("Ri@n_Xj@n", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetR.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),

                CodegenHelper.AsPageExpression(sourceH.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(sourceL.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            });
        }
    }
}
