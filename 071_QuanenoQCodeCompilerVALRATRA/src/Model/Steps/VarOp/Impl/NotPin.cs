using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts a single pin.
    /// </summary>
    internal class NotPin : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.PIN; }
        }

        /// <summary>
        /// Pins carry no page; the port and the pin index are passed.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_InvPxb", CodegenHelper.AsExpression(TargetOp.PinValue.Port), CodegenHelper.AsExpression(TargetOp.PinValue.Feet));
        }
    }
}
