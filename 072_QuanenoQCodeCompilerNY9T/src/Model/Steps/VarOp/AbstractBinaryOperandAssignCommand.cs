/*
 * Matches an assignment of a binary operation to a single variable and keeps its three operands
 * for code generation. Supports checks the expression shape and each operand's NY9T type against
 * the abstract Required*Type properties. CreateInstance is called on a matching prototype and
 * builds a new object of the same concrete type holding the operands. CollectInformation marks
 * config ids for any temp registers among those operands, and derived classes emit code in
 * Codegen.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;
    using System.Linq;

    internal abstract class AbstractBinaryOperandAssignCommand : IOperandCommand
    {

        #region IOperandCommand 成员

        public abstract NY9TSymbolType RequiredTargetType { get; }
        public abstract NY9TSymbolType RequiredSourceOp1Type { get; }
        public abstract NY9TSymbolType RequiredSourceOp2Type { get; }

        public abstract INyasmCode Codegen(IServiceProvider provider);

        #endregion

        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp1 { get; set; }
        public NY9TOperand SourceOp2 { get; set; }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfig>();

            // Ports and numbers yield no ids; a register named VAROP_TEMP2 yields VAROP_TEMP2L and
            // VAROP_TEMP2H, and both are set in the program config.
            foreach (var o in new[] { this.TargetOp, this.SourceOp1, this.SourceOp2 }.SelectMany(o => o.GetConfigId()))
            {
                configService.Set(o);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Only operand types are checked, not which binary operation the right side is. The order
        /// is strict: Lhs must have RequiredSourceOp1Type and Rhs must have RequiredSourceOp2Type.
        /// </summary>
        public virtual bool Supports(IExpression expr)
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
            if ((targetOp as NY9TOperand).NY9TType != this.RequiredTargetType)
            {
                return false;
            }

            if (!(right is IBinaryOperationExpression))
            {
                return false;
            }
            var op1 = (right as IBinaryOperationExpression).Lhs;
            var op2 = (right as IBinaryOperationExpression).Rhs;
            // The two sides of the binary operation must themselves be NY9T operands, not wrapped
            // in a variable expression as the left side of the assignment is.
            if (!(op1 is NY9TOperand) || !(op2 is NY9TOperand))
            {
                return false;
            }
            return (((NY9TOperand)op1).NY9TType == this.RequiredSourceOp1Type)
                && (((NY9TOperand)op2).NY9TType == this.RequiredSourceOp2Type);
        }

        public virtual IOperandCommand CreateInstance(IExpression ex)
        {
            // The concrete type needs a public parameterless constructor. The casts below assume
            // Supports accepted the same expression; otherwise a null from "as" makes the member
            // access throw.
            var ret = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType());
            ret.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand;
            ret.SourceOp1 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Lhs as NY9TOperand;
            ret.SourceOp2 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Rhs as NY9TOperand;
            return ret;
        }
    }

}
