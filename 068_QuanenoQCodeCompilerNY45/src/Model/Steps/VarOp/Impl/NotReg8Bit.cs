/*
 * Emits NOT_Xi@n, applying NOT to one bit of an 8-bit register pair. IRegisterService resolves the
 * target's high and low registers with lowercase suffixes, and each is emitted as a page and an
 * uppercase-suffixed name. The bit index from RegisterBitValue follows as the fifth argument. The
 * target must be of type Reg8Bit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class NotReg8Bit : AbstractUnaryOperationCommand
    {
        #region Overrides of AbstractUnaryOperationCommand

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var dest = sr.GetRegisterByName(TargetOp.RegisterValue + 'h');
            var destL = sr.GetRegisterByName(TargetOp.RegisterValue + 'l');

            // The bit index comes after both halves, so the high and low page-name pairs keep the
            // same positions as in NOT_Xi.
            return new NyasmCommand("NOT_Xi@n",
                                    CodegenHelper.AsPageExpression(dest.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue + 'H'),
                                    CodegenHelper.AsPageExpression(destL.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue + 'L'),
                                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8Bit;

        #endregion
    }
}
