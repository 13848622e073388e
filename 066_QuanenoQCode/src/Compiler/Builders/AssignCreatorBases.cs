using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    using Syntax.Steps;

    /// <summary>
    /// Creates the steps that read a reserved word into a variable, "x = reserved" or
    /// "(x:y...) = reserved"; the subclass makes the step for the reserved word.
    /// </summary>
    abstract class IdentifierAssignReservedBase : IVarAssignStepCreator
    {
        /// <summary>
        /// The target of the assignment: one operand, or the registers of a tuple (then RegTuple
        /// is the tuple, and Operand its first register).
        /// </summary>
        internal interface IOperandSet
        {
            Operand Operand { get; }

            RegTupleExpression RegTuple { get; }

            IList<Operand> RegTupleOperands { get; }
        }

        private class OperandSet : IOperandSet
        {
            public Operand Operand { get; set; }

            public RegTupleExpression RegTuple { get; set; }

            public IList<Operand> RegTupleOperands { get; set; }
        }

        protected abstract IQCodeStep Create(VarAssignStep node, ReservedWordToken keyword, IOperandSet args);

        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            var op = node.Children.OfType<Operator>().FirstOrDefault();
            if (op == null || op.OperatorType != OperatorId.EQUAL)
                return false;
            var exprs = node.Expressions.ToList();
            if (exprs.Count != 2)
                return false;
            var rhs = exprs[1] as PrimitiveExpression;
            var keyword = rhs == null ? null : rhs.InnerToken as ReservedWordToken;
            if (keyword == null)
                return false;

            OperandSet args;
            var tuple = exprs[0] as RegTupleExpression;
            if (tuple != null)
            {
                var visitor = new RegTupleVisitor();
                visitor.AcceptNode(tuple);
                args = new OperandSet { RegTuple = tuple, RegTupleOperands = visitor.Operands, Operand = visitor.Operands.FirstOrDefault() };
            }
            else
            {
                var lhs = exprs[0] as PrimitiveExpression;
                if (lhs == null || !(lhs.InnerToken is IdentifierToken))
                    return false;
                var target = StepCreatorUtil.CreateOperand(lhs);
                args = new OperandSet { Operand = target, RegTupleOperands = new List<Operand> { target } };
            }
            step = this.Create(node, keyword, args);
            return step != null;
        }
    }

    /// <summary>
    /// Creates the steps of "x = command(arguments)": "x = 1KHz(time)" goes to Create1Khz, other
    /// commands to CreateMethodAssign, which takes none unless the subclass does.
    /// </summary>
    abstract class MethodInvokeAssignBase : IVarAssignStepCreator
    {
        /// <summary>
        /// argElement is the argument (or the call when there is none); timeInMs is the time it
        /// gives, in ms, or its operand when it is no time literal; null without an argument.
        /// </summary>
        protected abstract IQCodeStep Create1Khz(PrimitiveExpression lhs, MethodInvokeExpression rhs, IElement argElement, Operand timeInMs);

        protected virtual IQCodeStep CreateMethodAssign(PrimitiveExpression lhs, MethodInvokeExpression rhs, IKeywordToken command)
        {
            return null;
        }

        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            var op = node.Children.OfType<Operator>().FirstOrDefault();
            if (op == null || op.OperatorType != OperatorId.EQUAL)
                return false;
            var exprs = node.Expressions.ToList();
            if (exprs.Count != 2)
                return false;
            var lhs = exprs[0] as PrimitiveExpression;
            var rhs = exprs[1] as MethodInvokeExpression;
            if (lhs == null || rhs == null || rhs.Command == null)
                return false;
            var command = rhs.Command.Children.OfType<IToken>().FirstOrDefault();
            if (command == null)
                return false;
            if (command.OriginalText.EndsWith("khz", StringComparison.OrdinalIgnoreCase))
            {
                var arg = rhs.Command.Parameter == null ? null : rhs.Command.Parameter.Expressions.FirstOrDefault();
                step = this.Create1Khz(lhs, rhs, arg != null ? (IElement)arg : rhs, timeOperand(arg));
            }
            else if (command is IKeywordToken)
            {
                step = this.CreateMethodAssign(lhs, rhs, (IKeywordToken)command);
            }
            return step != null;
        }

        private static Operand timeOperand(IExpression arg)
        {
            if (arg == null)
                return null;
            var primitive = arg as PrimitiveExpression;
            var time = primitive == null ? null : primitive.InnerToken as ITimeToken;
            if (time != null)
                return new Operand((int)Math.Round(time.TimeInMs)) { Location = arg.Location };
            return StepCreatorUtil.CreateOperand(arg);
        }
    }
}
