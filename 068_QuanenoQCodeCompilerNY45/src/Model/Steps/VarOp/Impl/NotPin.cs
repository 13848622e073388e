/*
 * Emits the NY45 NOT_Px@n command for a Pin target. The command is built only from TargetOp's pin,
 * passing its Port and its Feet value as two expressions.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     指令NOT
    ///     Pin1@1 = NOT Pin1@1 或者 Pin1@1 = NOT Pin2@2
    /// </summary>
    internal class NotPin : AbstractUnaryOperationCommand
    {
        /// <summary>
        /// The base class is handed Pin as the required target kind.
        /// </summary>
        public override SymbolType RequiredTargetType => SymbolType.Pin;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("NOT_Px@n",
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet));
        }
    }
}
