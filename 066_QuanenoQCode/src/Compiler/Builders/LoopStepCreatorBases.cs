using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    using Syntax.Steps;

    /// <summary>
    /// Base of the creators of do-while steps: the subclass gets the body steps and the condition
    /// and returns null for a condition it does not handle.
    /// </summary>
    abstract class DoWhileStepCreatorBase : IDoWhileStepCreator
    {
        protected abstract IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition);

        public bool TryCreate(DoWhileStep node, out IQCodeStep step)
        {
            step = this.CreateStep(LoopBody.Steps(node.Step), node.Condition);
            return step != null;
        }
    }

    /// <summary>
    /// Base of the creators of while steps, as DoWhileStepCreatorBase.
    /// </summary>
    abstract class WhileStepCreatorBase : IWhileStepCreator
    {
        protected abstract IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition);

        public bool TryCreate(WhileStep node, out IQCodeStep step)
        {
            step = this.CreateStep(LoopBody.Steps(node.Step), node.Condition);
            return step != null;
        }
    }

    /// <summary>
    /// Base of the creators of for steps ("for (i in [start..end] step n) { ... }"): the subclass
    /// gets the loop variable, the bounds, the increment (null when not given) and the body.
    /// </summary>
    abstract class ForStepCreatorBase : IForStepCreator
    {
        protected abstract IForStep CreateStep(Operand op, Operand start, Operand end, Operand increment, IEnumerable<IStep> steps);

        public bool TryCreate(ForEachStep node, out IQCodeStep step)
        {
            step = null;
            var loop = node.Loop;
            if (loop == null)
            {
                return false;
            }
            var ops = loop.Expressions.Select(o => o.CreateOperand()).ToList();
            if (ops.Count < 3)
            {
                return false;
            }
            step = this.CreateStep(ops[0], ops[1], ops[2], ops.Count > 3 ? ops[3] : null, LoopBody.Steps(node.Step));
            return step != null;
        }
    }

    /// <summary>
    /// The steps of a loop body: those of a block, or the one step.
    /// </summary>
    static class LoopBody
    {
        public static IEnumerable<IStep> Steps(IStep body)
        {
            if (body == null)
            {
                return Enumerable.Empty<IStep>();
            }
            var block = body as CompositeStep;
            return block != null ? block.Steps : new[] { body };
        }
    }

    /// <summary>
    /// Handler of do-while statements: the first creator that accepts one makes its step.
    /// </summary>
    abstract class DoWhileStepHandlerBase : StepCreateHandler
    {
        private IDoWhileStepCreator[] creators;

        protected abstract IDoWhileStepCreator[] GetCreators();

        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            var stmt = node as DoWhileStep;
            if (stmt == null)
            {
                return null;
            }
            IQCodeStep step = null;
            return (this.creators ?? (this.creators = this.GetCreators())).Any(o => o.TryCreate(stmt, out step)) ? step : null;
        }
    }

    /// <summary>
    /// Handler of while statements, as DoWhileStepHandlerBase.
    /// </summary>
    abstract class WhileStepHandlerBase : StepCreateHandler
    {
        private IWhileStepCreator[] creators;

        protected abstract IWhileStepCreator[] GetCreators();

        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            var stmt = node as WhileStep;
            if (stmt == null)
            {
                return null;
            }
            IQCodeStep step = null;
            return (this.creators ?? (this.creators = this.GetCreators())).Any(o => o.TryCreate(stmt, out step)) ? step : null;
        }
    }

    /// <summary>
    /// Handler of for statements, as DoWhileStepHandlerBase.
    /// </summary>
    abstract class ForStepHandlerBase : StepCreateHandler
    {
        private IForStepCreator[] creators;

        protected abstract IForStepCreator[] GetCreators();

        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            var stmt = node as ForEachStep;
            if (stmt == null)
            {
                return null;
            }
            IQCodeStep step = null;
            return (this.creators ?? (this.creators = this.GetCreators())).Any(o => o.TryCreate(stmt, out step)) ? step : null;
        }
    }

    /// <summary>
    /// Handler of conditional statements, as DoWhileStepHandlerBase.
    /// </summary>
    abstract class ConditionalStepHandlerBase : StepCreateHandler
    {
        private IConditionalCreator[] creators;

        protected abstract IConditionalCreator[] GetCreators();

        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            var stmt = node as IConditionalStep;
            if (stmt == null)
            {
                return null;
            }
            IQCodeStep step = null;
            return (this.creators ?? (this.creators = this.GetCreators())).Any(o => o.TryCreate(stmt, out step)) ? step : null;
        }
    }
}
