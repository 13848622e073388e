/*
 * Builds a StepForeach from already-resolved loop operands and a list of body statements. Each
 * statement is compiled through the injected IPathStepBuilder into a StepCollection.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators {
    internal class ForStepCreator : ForStepCreatorBase {
        IPathStepBuilder _stepBuilder;
        public ForStepCreator(IPathStepBuilder builder) {
            _stepBuilder = builder;
        }
        /// <summary>
        /// The loop variable, start, end and increment operands are stored as given, with no checks
        /// or conversion. The body keeps statement order, and an empty body yields an empty
        /// collection.
        /// </summary>
        protected override IForStep CreateStep(Operand op,Operand start,Operand end, Operand increment,IEnumerable<IStep> steps) {
            StepForeach forStep = new StepForeach();
            forStep.Op = op;
            forStep.Start = start;
            forStep.End = end;
            forStep.Increment = increment;
            StepCollection collection = new StepCollection();
            foreach(var step in steps) {
                collection.Steps.Add(_stepBuilder.BuildStep(step));
            }
            forStep.Step = collection;
            return forStep;
        }
    }
}
