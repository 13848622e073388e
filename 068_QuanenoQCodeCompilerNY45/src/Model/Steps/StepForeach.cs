/*
 * Models a counted loop that runs Op from Start toward End with an optional literal Increment.
 * ExpandSteps lowers it into a flat list of labels, a conditional, the body, a stepping step and a
 * back jump. Accept, collectInformation, validate and codegen all iterate that list, so
 * ExpandSteps must run before any of them or _steps is still null. collectInformation and validate
 * handle Start, End and Increment themselves before delegating; Op is not looked up here but
 * reaches the services through the generated steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Interfaces;

using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    partial class StepForeach : Step, IForStep, ICompositeStepAllowsConditionalJump
    {
        public Operand Op { get; set; }
        public Operand Start { get; set; }
        public Operand End { get; set; }
        public Operand Increment { get; set; }

        public IQCodeStep Step { get; set; }
        /// <summary>
        /// The body as the concrete Step type, so fixupStep can set its context fields.
        /// </summary>
        private Step _stepImpl { get { return Step as Step; } }

        /// <summary>
        /// Returns a new list of the body's steps when the body is a StepCollection, otherwise
        /// null.
        /// </summary>
        public List<IQCodeStep> Steps
        {
            get
            {
                var cs = Step as StepCollection;
                if (cs == null) return null;
                return cs.Steps.Cast<IQCodeStep>().ToList();
            }
        }

        /// <summary>
        /// Set by ExpandSteps to the FORn_CODE_END label and null before that. A jump there runs
        /// the stepping step and then re-tests the loop condition.
        /// </summary>
        public string JumpLabelName { get; private set; }

        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The body is visited through its place in _steps, not through the Step property.
            base.Accept(visitor);
            foreach (var es in _steps)
                es.Accept(visitor);
        }
    }

    partial class StepForeach
    {
        private List<Step> _steps;

        public override void collectInformation(IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();

            if (Start != null)
            {
                os.findOperand(Start);
            }

            if (End != null)
            {
                os.findOperand(End);
            }

            if (Increment != null)
            {
                os.findOperand(Increment);
            }

            foreach (var es in _steps)
                es.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();
            // Start and End are each checked, when present, with a rule built from a literal value
            // with a minimum of 0 and the register and double-register types.
            foreach (var op in new Operand[] { Start, End }.Where(op => op != null))
            {
                os.validateOperand(ec, op);
                var rules = ParameterRules.Or(ParameterRules.Min(ParameterRules.OfType(SymbolType.VALUE_VALUE), 0))
                    .OfType(SymbolType.VALUE_REG, SymbolType.VALUE_DREG);
                rules.Apply(op).PopulateTo(ec);
            }

            if (Increment != null)
            {
                os.validateOperand(ec, Increment);
                // Increment is restricted to a literal value, which is what createConditional and
                // createStepping read through NumberValue.
                var rules = ParameterRules.OfType(SymbolType.VALUE_VALUE);
                rules.Apply(Increment).PopulateTo(ec);
            }

            foreach (var es in _steps)
                es.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var cs = new NyasmCodeCollection();
            foreach (var es in _steps)
                cs.AddCode(es.codegen(provider));
            return cs;
        }
    }

    // Transforming from higher level logic to lower level steps.
    partial class StepForeach
    {
        public void ExpandSteps()
        {
            // The id is put into all four labels, so loops with different ids get distinct labels,
            // for example FOR7_START, FOR7_CODE, FOR7_CODE_END and FOR7_END.
            var stepId = StepIdCounter.GetId();

            var label_start = String.Format("FOR{0}_START", stepId);
            var label_code = String.Format("FOR{0}_CODE", stepId);
            var label_code_end = String.Format("FOR{0}_CODE_END", stepId);
            var label_for_end = String.Format("FOR{0}_END", stepId);

            _steps = new List<Step>();
            // The assignment of Start comes before the START label, so it runs once. Each pass
            // then re-enters at START for the comparison, runs the body at CODE, steps Op at
            // CODE_END, and jumps back until the comparison sends control to END.
            _steps.Add(fixupStep(new StepVarAssign(Syntax.Location.NO_LOCATION, Op, Start)));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_start }));
            _steps.Add(fixupStep(createConditional(label_code, label_for_end)));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code }));
            _steps.Add(fixupStep(_stepImpl));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code_end }));
            _steps.Add(fixupStep(createStepping()));
            _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = label_start }));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_for_end }));

            JumpLabelName = label_code_end;
        }

        private Step createConditional(string code_label, string end_label)
        {
            var inc = 1;
            if (Increment != null) inc = Increment.NumberValue;

            var sc = new StepConditional
            {
                Op1 = Op,
                Op2 = End,
                TruePath = new NameModel(code_label, Syntax.Location.NO_LOCATION),
                FalsePath = new NameModel(end_label, Syntax.Location.NO_LOCATION),
            };
            // The direction follows the sign of the increment. With Start 0, End 5 and step 2 the
            // loop runs while Op <= End, visiting 0, 2 and 4. With step -1 it runs while Op >=
            // End. A step of 0 takes the <= branch.
            if (inc >= 0) sc.OpType = ConditionalOpType.SMALLER_THAN_OR_EQUAL;
            else sc.OpType = ConditionalOpType.LARGER_THAN_OR_EQUAL;
            return sc;
        }

        private Step createStepping()
        {
            var inc = 1;
            if (Increment != null) inc = Increment.NumberValue;

            // A step of 1 or -1 becomes an increment or decrement. A step of -3 becomes Op = Op -
            // 3 with a new literal 3. Any other value, such as 2 or 0, reuses Increment in Op = Op
            // + Increment. Increment is null only when the step is 1, so the add branch always has
            // an operand.
            if (inc == 1)
            {
                return new StepVarOpInc(Syntax.Location.NO_LOCATION, Op);
            }
            if (inc == -1)
            {
                return new StepVarOpDec(Syntax.Location.NO_LOCATION, Op);
            }
            if (inc < 0)
            {
                return new StepVarOpAssignSub(Syntax.Location.NO_LOCATION, Op, Op, new Operand(-inc));
            }
            return new StepVarOpAdd(Syntax.Location.NO_LOCATION, Op, Op, Increment);
        }

        // Fixup the foreach's in-side steps.
        private Step fixupStep(Step s)
        {
            // Copies the loop's parent path, background path, foreground path and macro onto each
            // generated step and onto the body, so they all carry the loop's own context.
            s.ParentPath = ParentPath;
            s.BgPath = BgPath;
            s.FgPath = FgPath;
            s.Macro = Macro;
            return s;
        }
    }
}
