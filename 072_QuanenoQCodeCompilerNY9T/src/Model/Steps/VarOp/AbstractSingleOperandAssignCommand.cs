/*
 * Matches a plain copy assignment: a single variable assigned from another single variable, with
 * the required target and source NY9T types. Supports checks the shape and both types.
 * CreateInstance, called on a matching prototype, builds a new instance of the concrete type
 * holding the two operands. CollectInformation scans those operands for temp registers before
 * derived classes emit code in Codegen.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;
    using System.Linq;

    internal abstract class AbstractSingleOperandAssignCommand : IOperandCommand
    {
        /// <summary>
        /// Fixed by each derived class; Supports compares the operands' NY9TType with these two
        /// values.
        /// </summary>
        protected abstract NY9TSymbolType RequiredTargetOpType { get; }
        protected abstract NY9TSymbolType RequiredSourceOpType { get; }

        #region IOperandCommand 成员

        public abstract INyasmCode Codegen(IServiceProvider provider);

        #endregion

        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfig>();

            // Only operands naming a VAROP temp register, whole or half, contribute ids to the
            // program config.
            foreach (var o in new[] { this.TargetOp, this.SourceOp }.SelectMany(o => o.GetConfigId()))
            {
                configService.Set(o);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Not virtual, so derived classes change matching only through the two required types.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            var left = (expr as AssignExpression).Lhs;
            var right = (expr as AssignExpression).Rhs;

            if (!(left is SingleVariableExpression))
            {
                return false;
            }
            var targetOp = (left as SingleVariableExpression).Op;
            if (!(targetOp is NY9TOperand))
            {
                return false;
            }
            if ((targetOp as NY9TOperand).NY9TType != this.RequiredTargetOpType)
            {
                return false;
            }

            if (!(right is SingleVariableExpression))
            {
                return false;
            }
            var op = (right as SingleVariableExpression).Op;
            if (!(op is NY9TOperand))
            {
                return false;
            }

            return ((NY9TOperand)op).NY9TType == this.RequiredSourceOpType;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // The concrete type needs a public parameterless constructor, and the casts assume
            // Supports accepted the same expression.
            var ret = (AbstractSingleOperandAssignCommand)Activator.CreateInstance(this.GetType());
            ret.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand;
            ret.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand;
            return ret;
        }
    }

}
