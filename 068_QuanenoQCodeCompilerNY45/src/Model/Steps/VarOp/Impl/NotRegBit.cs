/*
 * Emits NOT_Ri@n, applying NOT to one bit of a plain register. IRegisterService resolves the
 * register by its unsuffixed name to supply its page. The command receives three arguments: page,
 * register name and the bit index from RegisterBitValue. The target must be of type RegBit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class NotRegBit : AbstractUnaryOperationCommand
    {
        #region Overrides of AbstractUnaryOperationCommand

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var dest = sr.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("NOT_Ri@n",
                                    CodegenHelper.AsPageExpression(dest.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.RegBit;

        #endregion
    }
}
