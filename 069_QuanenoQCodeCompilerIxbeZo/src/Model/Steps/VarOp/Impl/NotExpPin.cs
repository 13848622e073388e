/*
 * Compiles inverting a single pin on an IO expander into one firmware macro call. Supports accepts
 * a unary operation whose operand is an expander pin. Codegen resolves the pin's port to expander
 * and port ids and passes the pin number. No configuration is recorded.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class NotExpPin : IOperandCommand
    {
        /// <summary>
        /// The pin to invert; it is both read and written by the generated call.
        /// </summary>
        public Operand Op;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int expId, portId;
            // The pin's port is resolved through the expander service; the return value is
            // ignored.
            ioExpanderService.TryGetCodegenParam(Op.PinValue.Port, out expId, out portId);
            return new NyasmCommand("M_QCI_InvEXPxb",
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Op.PinValue.Feet));
        }

        public void CollectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// Expects an expression that Supports accepted; the cast is not null-checked.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            var orgExpr = target as IUnaryOperationExpression;
            return new NotExpPin { Op = orgExpr.Op };
        }

        public bool Supports(IExpression target)
        {
            var orgExpr = target as IUnaryOperationExpression;
            if (orgExpr == null)
            {
                return false;
            }
            var op = orgExpr.Op;
            // Supports accepts any IUnaryOperationExpression whose operand is an expander pin.
            if (!(op.Type == SymbolType.Pin && op.PinValue.IsExpanderPin()))
            {
                return false;
            }
            return true;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
