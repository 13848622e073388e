using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts every bit of a whole port.
    /// </summary>
    class NotPort : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_InvPx", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.PortValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Port;
    }
}
