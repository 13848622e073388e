/*
 * Decrements a single register by emitting Ri_Dec with the register's page and name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class RegDec : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // One lookup by plain name is enough, since the register is not split into halves.
            var targetR = register.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("Ri_Dec", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetR.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
            });
        }

        /// <summary>
        /// Declares plain Assignment as the target type, where Reg8Dec uses the 8-bit form.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.Assignment;
    }
}
