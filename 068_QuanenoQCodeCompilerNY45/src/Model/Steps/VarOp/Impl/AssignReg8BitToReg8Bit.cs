/*
 * Copies one bit of an 8-bit variable into one bit of another 8-bit variable by emitting a single
 * Xi@n_Xj@n command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8BitToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Assinment8BitBit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Assinment8BitBit;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();

            // Each 8-bit variable is resolved to its h and l registers so that both pages can be
            // emitted; the bit index follows the pair once.
            var targetH = register.GetRegisterByName(TargetOp.RegisterValue + "h");
            var targetL = register.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The source halves are resolved the same way as the target's.
            var sourceH = register.GetRegisterByName(SourceOp.RegisterValue + "h");
            var sourceL = register.GetRegisterByName(SourceOp.RegisterValue + "l");

            // The target's high, low and bit come first, then the same three for the source;
            // unlike AssignReg8ToReg8, the names here keep lowercase h and l.
            return new NyasmCommand("Xi@n_Xj@n", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(targetL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),

                CodegenHelper.AsPageExpression(sourceH.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(sourceL.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue),
            });
        }
    }
}
