/*
 * Compiles inverting a whole IO expander port into one firmware macro call. Supports accepts a
 * unary operation whose operand is an expander port. Codegen resolves that port to expander and
 * port ids, and no configuration is recorded.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class NotExpPort : IOperandCommand
    {
        /// <summary>
        /// The port to invert; Codegen uses only its PortValue.
        /// </summary>
        public Operand Op;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int expId, portId;
            ioExpanderService.TryGetCodegenParam(Op.PortValue, out expId, out portId);
            // Only the expander and port ids are passed; there is no pin or width argument.
            return new NyasmCommand("M_QCI_InvEXPx",
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId));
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
            return new NotExpPort { Op = orgExpr.Op };
        }

        public bool Supports(IExpression target)
        {
            var orgExpr = target as IUnaryOperationExpression;
            if (orgExpr == null)
            {
                return false;
            }
            var op = orgExpr.Op;
            // Supports accepts any IUnaryOperationExpression whose operand is an expander port.
            if (!(op.Type == SymbolType.Port && op.PortValue.IsExpanderPort()))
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
