using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts a single pin, emitted as port plus the pin index within that port.
    /// </summary>
    class NotPin : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_InvPxb", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Pin;
    }
}
