/*
 * Decrements an 8-bit variable by emitting Xi_Dec with the page and name of its high register and
 * its low register.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class Reg8Dec : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // The halves are looked up with lowercase h and l but emitted with uppercase H and L,
            // high half first.
            var targetRh = register.GetRegisterByName(TargetOp.RegisterValue + "h");
            var targetRl = register.GetRegisterByName(TargetOp.RegisterValue + "l");

            return new NyasmCommand("Xi_Dec", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetRh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetRl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L")
            });
        }

        /// <summary>
        /// Declares the 8-bit assignment type as this command's target type, where RegDec uses
        /// plain Assignment.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.Assinment8Bit;
    }
}
