/*
 * Base for commands that match a plain assignment target = source, where both sides are single
 * variables of the required symbol types and neither is a port or pin on an expander. Matching
 * instances are built by each subclass, and CollectInformation sets the TempRegisterHelper config
 * ids for both operands.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using System.Linq;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;

    internal abstract class AbstractSingleOperandAssignCommand : IOperandCommand
    {
        protected abstract SymbolType RequiredTargetOpType { get; }

        protected abstract SymbolType RequiredSourceOpType { get; }

        /// <summary>
        /// Abstract here, unlike in the binary bases, so each subclass creates its own instance and
        /// copies TargetOp and SourceOp itself.
        /// </summary>
        public abstract IOperandCommand CreateInstance(IExpression expr);

        public abstract INyasmCode Codegen(IServiceProvider provider);

        #region Operand properties

        public Operand TargetOp { get; set; }

        public Operand SourceOp { get; set; }

        #endregion Operand properties

        /// <summary>
        /// Not virtual, so subclasses cannot widen the match. The right side must itself be a
        /// single variable, so an operation expression is never accepted.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            var assign = expr as AssignExpression;
            if (assign == null) return false;

            var lhs = assign.Lhs as SingleVariableExpression;
            if (lhs == null) return false;
            if (lhs.Op.Type != RequiredTargetOpType) return false;
            if (RequiredTargetOpType == SymbolType.Port && lhs.Op.PortValue.IsExpanderPort()) return false;
            if (RequiredTargetOpType == SymbolType.Pin && lhs.Op.PinValue.IsExpanderPin()) return false;

            var rhs = assign.Rhs as SingleVariableExpression;
            if (rhs == null) return false;
            if (rhs.Op.Type != RequiredSourceOpType) return false;
            if (RequiredSourceOpType == SymbolType.Port && rhs.Op.PortValue.IsExpanderPort()) return false;
            if (RequiredSourceOpType == SymbolType.Pin && rhs.Op.PinValue.IsExpanderPin()) return false;



            return true;
        }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var programConfigs = provider.GetService<IProgramConfigService>();
            var operands = new[] { TargetOp, SourceOp };
            var ids = operands.SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var id in ids)
            {
                programConfigs.Set(id);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
