/*
 * Copies a whole 8-bit variable into another by emitting Xi_Xj with the page and name of each half
 * of the target and the source.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8ToReg8 : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Assinment8Bit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Assinment8Bit;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // The halves are looked up with lowercase h and l, so x1 gives x1h and x1l, but they
            // are emitted as x1H and x1L.
            var targetRh = register.GetRegisterByName(TargetOp.RegisterValue + "h");
            var targetRl = register.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The source is split the same way, so four pages are resolved in all.
            var sourceRh = register.GetRegisterByName(SourceOp.RegisterValue + "h");
            var sourceRl = register.GetRegisterByName(SourceOp.RegisterValue + "l");

            // Operand order is target high, target low, source high, source low, with each name
            // after its page.
            return new NyasmCommand("Xi_Xj", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetRh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetRl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceRh.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceRl.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "L")
            });
        }
    }
}
