/*
 * Supplies the IxbeZo step handlers used while path steps are built. The assignment and
 * conditional handlers only list their creators for their base classes. The unary handler turns
 * NOT, ++ and -- into register or tempo steps. The composite handler builds a group's children
 * through the root builder, and the syntax-error handler turns any node into an error step. The
 * unary and composite handlers return null for nodes they do not build.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Assignments: the specific reserved and port forms come before the general assignment.
    /// </summary>
    internal class VarAssignStepHandler : VarAssignStepHandlerBase
    {
        protected override IVarAssignStepCreator[] GetCreators()
        {
            // A new array is made on every call, and NormalAssignCreator comes last, after every
            // reserved, port and method-invoke form.
            return new IVarAssignStepCreator[]
            {
                new AssignStepCreators.CompoundNumber(),
                new AssignStepCreators.ReservedBitAssignNumberCreator(),
                new AssignStepCreators.ReservedBitAssignReservedBit(),
                new AssignStepCreators.ReservedBitAssignIdentifierBit(),
                new AssignStepCreators.ReservedBitAssignIdentifier(),
                new AssignStepCreators.ReservedAssignNumber(),
                new AssignStepCreators.ReservedAssignIdentifier(),
                new AssignStepCreators.ReservedAssignFrequency(),
                new AssignStepCreators.PortWriteCreator(),
                new AssignStepCreators.IdentifierAssignReservedBit(),
                new AssignStepCreators.IdentifierAssignReserved(),
                new AssignStepCreators.MethodInvokeAssign(),
                new AssignStepCreators.NormalAssignCreator(),
            };
        }
    }

    /// <summary>
    /// Conditionals: the comparison forms come before the general reserved compare.
    /// </summary>
    internal class ConditionalStepHandler : ConditionalStepHandlerBase
    {
        /// <summary>
        /// The same builder is passed to every conditional creator.
        /// </summary>
        private readonly PathStepBuilder stepBuilder;

        public ConditionalStepHandler(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IConditionalCreator[] GetCreators()
        {
            return new IConditionalCreator[]
            {
                new IdCompIdOrNumCreator(stepBuilder),
                new PortWithMaskCreator(stepBuilder),
                new ReservedCreator(stepBuilder),
                new MethodCreator(stepBuilder),
                new ReservedCompareCreator(stepBuilder)
            };
        }
    }

    /// <summary>
    /// NOT, ++ and -- on a register, and ++/-- on the tempo.
    /// </summary>
    internal class StepUnaryOperatorHandler : StepUnaryOperatorHandlerBase
    {
        protected override IQCodeStep CreateRegUnary(UnaryOperatorExpression unary, PrimitiveExpression innerPrimitive)
        {
            // Any other operator id gives null; the operand is made from innerPrimitive exactly as
            // it was passed in.
            if (unary.Id == OperatorId.NOT) { return new StepVarOpNot(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive)); }
            if (unary.Id == OperatorId.PLUSPLUS) { return new StepVarOpInc(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive)); }
            if (unary.Id == OperatorId.MINUSMINUS) { return new StepVarOpDec(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive)); }
            return null;
        }

        protected override IQCodeStep CreateSysVarUnary(ReservedWordId keyword, UnaryOperatorExpression unary)
        {
            // Only ++ and -- on SYSMETRO become tempo steps, and they are built without a
            // location. NOT on SYSMETRO, and every operator on other keywords, falls through to
            // CreateRegUnary.
            if (keyword == ReservedWordId.SYSMETRO)
            {
                if (unary.Id == OperatorId.PLUSPLUS) { return new StepSystemFunctionTempoInc(); }
                if (unary.Id == OperatorId.MINUSMINUS) { return new StepSystemFunctionTempoDec(); }
            }
            // The as cast gives null when the operand is not a PrimitiveExpression, and that null
            // is what CreateRegUnary then passes to CreateOperand.
            return CreateRegUnary(unary, unary.Expression as PrimitiveExpression);
        }
    }

    /// <summary>
    /// A group of steps; with a repeat extension it becomes a repeat set.
    /// </summary>
    internal class CompositeStepHandler : StepCreateHandler
    {
        private readonly IPathStepBuilder _root;

        public CompositeStepHandler(IPathStepBuilder root)
        {
            this._root = root;
        }

        protected override IQCodeStep CreateStep(IStep node)
        {
            var comp = node as CompositeStep;
            // Any node that is not a CompositeStep gives null.
            if (comp == null) return null;
            var builtSteps = new List<Step>();
            foreach (var step in comp.Steps)
            {
                // Each child is built through the root builder and then takes the location of its
                // syntax step, replacing whatever the built step carried.
                var st = _root.BuildStep(step);
                st.Location = step.Location;
                builtSteps.Add(st);
            }
            // Only the first repeat extension counts; any further ones are ignored.
            var extRepeat = comp.Extensions.OfType<StepExtensionRepeat>().FirstOrDefault();
            if (extRepeat == null)
            {
                var ret = new StepCollection();
                ret.Steps.AddRange(builtSteps);
                return ret;
            }
            else
            {
                // The repeat count is the first number token among the extension's children. For a
                // repeat extension holding 3, the group becomes a StepRepeatSet with Repeat 3.
                // First throws when there is no number token.
                var ret = new StepRepeatSet() { Repeat = extRepeat.Children.OfType<INumberToken>().First().Value };
                ret.Steps.AddRange(builtSteps);
                return ret;
            }
        }
    }

    /// <summary>
    /// Every node no other handler took becomes a syntax-error step.
    /// </summary>
    internal class SyntaxErrorHandler : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(IStep node)
        {
            // There is no check on the node: whatever reaches this handler becomes a
            // StepErrorSyntax holding it.
            return new StepErrorSyntax(node);
        }
    }
}
