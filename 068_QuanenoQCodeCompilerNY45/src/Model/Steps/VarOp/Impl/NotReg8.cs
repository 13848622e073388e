/*
 * Emits NOT_Xi on a single 8-bit register pair, which is both operand and destination.
 * IRegisterService splits the pair into high and low registers, looked up with lowercase suffixes.
 * They are emitted as four arguments: high page, name with 'H', low page, name with 'L'.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class NotReg8 : AbstractUnaryOperationCommand
    {
        #region Overrides of AbstractUnaryOperationCommand

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Each half's Page is taken from its own lookup rather than shared between the two
            // halves.
            var dest = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destL = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');


            return new NyasmCommand("NOT_Xi",
                                    CodegenHelper.AsPageExpression(dest.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue + 'H'),
                                    CodegenHelper.AsPageExpression(destL.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue + 'L')
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        #endregion
    }
}
