/*
 * Turns VALRATRA while and do-while loops into steps that rebuild their condition on demand.
 * LoopConditionReader strips one leading "!" into the loop's invert flag and checks once that the
 * rest builds a conditional step. It then hands back a factory that builds that step again on
 * every call. The two creators wrap the factory, the flag and the built body into StepWhile or
 * StepDoWhile, and each handler offers its single creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.LoopStepCreators
{
    /// <summary>
    /// Reads a loop condition into a factory of conditional steps. The conditions are those an
    /// if-step takes: a binary compare ("r0 < 3"), a receive compare ("RX == 2"), a port mask
    /// ("pa == [1,0,x,1]"), a state keyword with or without an argument ("Voice", "PauseV(1)").
    /// A leading "!" inverts the loop rather than the step.
    /// </summary>
    static class LoopConditionReader
    {
        public static bool TryRead(IExpression condition, out Func<StepConditionalBase> factory, out bool invert)
        {
            factory = null;
            invert = false;

            var unary = condition as UnaryOperatorExpression;
            // A unary operator other than "!" is left in place and passed to Build as it is.
            if (unary != null && unary.Id == OperatorId.NOT)
            {
                invert = true;
                condition = unary.Expression;
            }

            // Each factory call builds the step anew, so every expansion owns its step.
            var expr = condition;
            // The trial build only checks the condition: its step is dropped and the factory
            // builds fresh ones.
            if (Build(expr) == null)
                return false;
            // The lambda captures the stripped expression, so for "!(r0 < 3)" every call builds
            // the step for "r0 < 3".
            factory = () => Build(expr);
            return true;
        }

        private static StepConditionalBase Build(IExpression expr)
        {
            bool claimed;
            var step = ReservedCompareCreator.CreateStep(expr, out claimed);
            // A creator that claims the expression decides the result even when it returns null,
            // so later forms are not tried.
            if (step != null || claimed)
                return step;
            step = IdCompIdOrNumCreator.CreateStep(expr, out claimed);
            if (step != null || claimed)
                return step;

            Operand port;
            List<Quaneno.QCode.Compiler.Model.StepPortMask> masks;
            bool negated;
            // By this point TryRead has removed one "!", so for "!!(pa == [1,0,x,1])"
            // TryGetPortMask reports negated and the condition is rejected.
            if (PortWithMaskCreator.TryGetPortMask(expr, out port, out masks, out negated))
            {
                // A second "!" inside the mask form is not taken.
                if (negated)
                    return null;
                // Unlike the if-step form, no sub-steps are built and no inversion is applied; the
                // loop carries the invert flag instead.
                var mask = new StepConditionalPortWithMask { Op = port };
                mask.SetPortMasks(masks);
                return mask;
            }

            var call = expr as MethodInvokeExpression;
            // Any remaining expression that is not a command call cannot be a loop condition.
            if (call == null || call.Command == null)
                return null;
            // A command with a parameter, such as "PauseV(1)", goes to MethodCreator; one without,
            // such as "Voice", is read by its first child keyword.
            if (call.Command.Parameter != null)
                return MethodCreator.CreateStep(call);
            var keyword = call.Command.Children.FirstOrDefault() as ReservedWordToken;
            // A first child that is not a reserved word gives null, which fails the condition.
            return keyword == null ? null : ReservedCreator.CreateStepByKeyword(keyword);
        }

        public static StepCollection BuildBody(PathStepBuilder builder, IEnumerable<IStep> steps)
        {
            // Steps are built in source order, and an empty loop body gives an empty collection.
            var body = new StepCollection();
            foreach (var step in steps)
            {
                body.Steps.Add(builder.BuildStep(step));
            }
            return body;
        }
    }

    class WhileStepCreator : WhileStepCreatorBase
    {
        private readonly PathStepBuilder builder;

        public WhileStepCreator(PathStepBuilder builder)
        {
            this.builder = builder;
        }

        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            Func<StepConditionalBase> factory;
            bool invert;
            // An unreadable condition declines with null and builds no body.
            if (!LoopConditionReader.TryRead(condition, out factory, out invert))
                return null;
            return new StepWhile
            {
                Condition = factory,
                IsInvert = invert,
                Step = LoopConditionReader.BuildBody(builder, steps)
            };
        }
    }

    class DoWhileStepCreator : DoWhileStepCreatorBase
    {
        private readonly PathStepBuilder builder;

        public DoWhileStepCreator(PathStepBuilder builder)
        {
            this.builder = builder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            Func<StepConditionalBase> factory;
            bool invert;
            if (!LoopConditionReader.TryRead(condition, out factory, out invert))
                return null;
            // This matches the while creator; only the step type, StepDoWhile, differs.
            return new StepDoWhile
            {
                Condition = factory,
                IsInvert = invert,
                Step = LoopConditionReader.BuildBody(builder, steps)
            };
        }
    }

    /// <summary>
    /// Handler of "while (condition) { ... }".
    /// </summary>
    class WhileStepHandler : WhileStepHandlerBase
    {
        private readonly PathStepBuilder builder;

        public WhileStepHandler(PathStepBuilder builder)
        {
            this.builder = builder;
        }

        protected override IWhileStepCreator[] GetCreators()
        {
            // A new creator is made on each call.
            return new IWhileStepCreator[] { new WhileStepCreator(builder) };
        }
    }

    /// <summary>
    /// Handler of "do { ... } while (condition)".
    /// </summary>
    class DoWhileStepHandler : DoWhileStepHandlerBase
    {
        private readonly PathStepBuilder builder;

        public DoWhileStepHandler(PathStepBuilder builder)
        {
            this.builder = builder;
        }

        protected override IDoWhileStepCreator[] GetCreators()
        {
            return new IDoWhileStepCreator[] { new DoWhileStepCreator(builder) };
        }
    }
}
