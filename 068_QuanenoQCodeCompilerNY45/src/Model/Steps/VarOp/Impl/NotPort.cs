/*
 * Emits the NY45 NOT_Px command for a Port target. Its single argument is TargetOp's port value,
 * so no register lookup is needed.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     指令NOT
    /// </summary>
    internal class NotPort : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType => SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("NOT_Px",
                CodegenHelper.AsExpression(TargetOp.PortValue));
        }
    }
}
