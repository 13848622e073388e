using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts a whole port.
    /// </summary>
    internal class NotPort : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.PORT; }
        }

        /// <summary>
        /// Ports carry no page; only the port is passed.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_InvPx", CodegenHelper.AsExpression(TargetOp.PortValue));
        }
    }
}
