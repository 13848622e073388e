/*
 * Copies one bit of a single register into one bit of an 8-bit variable by emitting Xi@n_Rj@n.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegBitToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Assinment8BitBit;

        protected override SymbolType RequiredSourceOpType => SymbolType.AssinmentBit;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();

            // The 8-bit target needs pages for both its h and its l register.
            var targetH = register.GetRegisterByName(TargetOp.RegisterValue + "h");
            var targetL = register.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The single-register source needs only one lookup, by its plain name.
            var sourceR = register.GetRegisterByName(SourceOp.RegisterValue);

            // The target's high page and name, low page and name and bit index come first, then
            // the source's page, name and bit index; suffixes stay lowercase, as in the other
            // bit-copy commands.
            return new NyasmCommand("Xi@n_Rj@n", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(targetL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),

                CodegenHelper.AsPageExpression(sourceR.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            });
        }
    }
}
