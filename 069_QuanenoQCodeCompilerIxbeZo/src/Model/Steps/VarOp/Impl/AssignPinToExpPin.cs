/*
 * Compiles an assignment from an ordinary pin to a pin on an IO expander into one firmware macro
 * call. Supports checks that the target is an expander pin and the source is not.
 * CollectInformation registers the configuration both operands need, and Codegen resolves only the
 * target's port to expander and port ids.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignPinToExpPin : IOperandCommand
    {
        /// <summary>
        /// Target pin; Supports requires it to lie on an expander, and Codegen uses its Port and
        /// Feet.
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// Source pin; Supports requires it not to lie on an expander, so its port is used as it
        /// stands.
        /// </summary>
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int expId, portId;
            // Only the target port goes through the expander service. The source pin's port and
            // feet are passed straight to the macro.
            ioExpanderService.TryGetCodegenParam(Lhs.PinValue.Port, out expId, out portId);
            // Unlike the register assignments, this call carries no variable-width argument.
            return new NyasmCommand("M_QCI_PybToEXPxb",
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Lhs.PinValue.Feet),
                CodegenHelper.AsExpression(Rhs.PinValue.Port),
                CodegenHelper.AsExpression(Rhs.PinValue.Feet));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Config ids from both operands are flattened and each one is set, duplicates
            // included.
            foreach (var configId in new Operand[] { Lhs, Rhs }.SelectMany(o =>
            {
                return o.GetConfigId();
            }))
            {
                configService.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // Expects an expression that Supports accepted, since both casts are dereferenced
            // without null checks.
            var orgExpr = target as AssignExpression;
            var lhsExpr = orgExpr.Lhs as SingleVariableExpression;
            var rhsExpr = orgExpr.Rhs as SingleVariableExpression;
            return new AssignPinToExpPin { Lhs = lhsExpr.Op, Rhs = rhsExpr.Op };
        }

        public bool Supports(IExpression target)
        {
            var orgExpr = target as AssignExpression;
            if (orgExpr == null)
            {
                return false;
            }
            var lhsExpr = orgExpr.Lhs as SingleVariableExpression;
            if (lhsExpr == null)
            {
                return false;
            }
            var rhsExpr = orgExpr.Rhs as SingleVariableExpression;
            if (rhsExpr == null)
            {
                return false;
            }
            if (!(lhsExpr.Op.Type == SymbolType.Pin && lhsExpr.Op.PinValue.IsExpanderPin()))
            {
                return false;
            }
            // The source must be a pin that is not on an expander; an expander pin here makes
            // Supports return false.
            if (!(rhsExpr.Op.Type == SymbolType.Pin && !rhsExpr.Op.PinValue.IsExpanderPin()))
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
