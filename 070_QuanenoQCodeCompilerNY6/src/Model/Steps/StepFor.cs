/*
 * Lowers a counted loop into a flat list of ordinary steps. ExpandSteps builds, in order: an
 * assignment of Start to Op, a START label, a NotEqual test of Op against End, the body, a
 * CODE_END label, a step on Op, a jump back to START, and an END label. ExpandSteps must run
 * before Accept, collectInformation, validate or codegen, because each of them iterates that list.
 * Later passes forward to the generated steps and the body, and codegen concatenates the generated
 * code in order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepFor : Step, IForStep, ILoopStep
    {

        /// <summary>
        /// Generated steps in execution order; null until ExpandSteps runs.
        /// </summary>
        private List<Step> _steps;

        /// <summary>
        /// Loop variable: it receives Start, is compared with End, and is stepped on each pass.
        /// </summary>
        public Operand Op { get; set; }

        public Operand Start { get; set; }

        public Operand End { get; set; }

        /// <summary>
        /// Optional; when null the loop steps by 1. Validation requires a number, because its
        /// NumberValue chooses the stepping step.
        /// </summary>
        public Operand Increment { get; set; }

        /// <summary>
        /// Loop body; fixupStep and the generated list use it through its Step type, placing it
        /// between the CODE and CODE_END labels.
        /// </summary>
        public IQCodeStep Step { get; set; }

        private Step _stepImpl { get => Step as Step; }

        /// <summary>
        /// Null unless the body is a StepCollection; otherwise a new list of its children, so
        /// editing the result does not change the body.
        /// </summary>
        public IList<IQCodeStep> Steps
        {
            get 
            {
                var c = Step as StepCollection;
                if (c == null)
                    return null;
                return c.Steps.Cast<IQCodeStep>().ToList(); 
            }
        }

        /// <summary>
        /// Set by ExpandSteps to the CODE_END label, which sits just before the stepping step, so a
        /// jump there ends the current pass but still steps Op and retests.
        /// </summary>
        public string JumpLabelName { get; private set; }

        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            foreach (var s in _steps)
            {
                s.Accept(visitor);
            }
            if (_stepImpl != null)
            {
                _stepImpl.Accept(visitor);
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operands = provider.GetService<IOperandService>();

            // Resolves Start, End and Increment through the operand service before the generated
            // steps and the body collect their own information.
            if (Start != null)
            {
                operands.FindOperand(Start);
            }
            if (End != null)
            {
                operands.FindOperand(End);
            }
            if (Increment != null)
            {
                operands.FindOperand(Increment);
            }

            foreach (var s in _steps)
            {
                s.collectInformation(provider);
            }

            if (_stepImpl != null)
            {
                _stepImpl.collectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Loops are rejected inside subroutines and macros, and when the foreground path is a
            // QCode sentence.
            if (InSubroutine || InMacro || FgPath is QCodeSentence)
            {
                ec.Add(Location, QCodeErrorId.STEP_INVALID_FG);
            }

            var operands = provider.GetService<IOperandService>();

            // Start and End each accept a number no lower than 0, a variable or a two-register
            // operand; a null one is skipped.
            foreach (var o in new Operand[] { Start, End }.Where(op => op != null))
            {
                operands.ValidateOperand(o);
                ParameterRules.Apply(
                    ParameterRules.OfType(
                        ParameterRules.Or(
                            ParameterRules.Min(ParameterRules.OfType(SymbolType.Number), 0)
                         ),
                        SymbolType.Variable,
                        SymbolType.TwoRegister),
                    new Operand[] { o })
                    .PopulateTo(ec);
            }

            if (Increment != null)
            {
                // Increment must be a plain number, since the loop shape is fixed from its value
                // at expansion time.
                operands.ValidateOperand(Increment);
                ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.Number),
                    new Operand[] { Increment })
                       .PopulateTo(ec);
            }

            foreach (var s in _steps)
            {
                s.validate(ec, provider);
            }

            if (_stepImpl != null)
            {
                _stepImpl.validate(ec, provider);
            }
        }

        /// <summary>
        /// Emits only the generated list; the body's code comes from its place inside that list.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection r = new NyasmCodeCollection();
            foreach (var s in _steps)
            {
                r.AddCode(s.codegen(provider));
            }
            return r;
        }

        public void ExpandSteps()
        {
            // The id is embedded in all four labels: id 7 gives FOR7_START, FOR7_CODE,
            // FOR7_CODE_END and FOR7_END.
            var myId = StepIdCounter.GetId();
            var lbStart = $"FOR{myId}_START";
            var lbForCodeStart = $"FOR{myId}_CODE";
            var lbForCodeEnd = $"FOR{myId}_CODE_END";
            var lbEnd = $"FOR{myId}_END";
            _steps = new List<Step>();

            // Op = Start sits before the START label, so it runs once and is not repeated on each
            // pass.
            _steps.Add(
                fixupStep(
                    new StepVarAssign(Quaneno.QCode.Syntax.Location.NO_LOCATION, Op, Start)
                ));

            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = lbStart
                    }
                ));

            // The test goes to CODE while Op differs from End and to END once they are equal; for
            // example Start 0, End 3, step 1 runs the body with Op at 0, 1 and 2.
            _steps.Add(
                fixupStep(
                    createConditional(lbForCodeStart, lbEnd)
                ));

            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = lbForCodeStart
                    }
                ));

            // The body receives the loop's path context through fixupStep like the generated
            // steps.
            _steps.Add(
                fixupStep(_stepImpl)
            );

            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = lbForCodeEnd
                    }
                ));

            _steps.Add(
               fixupStep(
                   createStepping()
               ));

            // Unconditional jump back to START, so the test is repeated after each step.
            _steps.Add(
                fixupStep(
                    new StepSystemFunctionJumpLabel
                    {
                        Name = lbStart
                    }
                ));

            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = lbEnd
                    }
                ));

            JumpLabelName = lbForCodeEnd;

        }

        private Step createConditional(string code_label, string end_label)
        {            
            // A missing increment counts as 1.
            int i = 1;
            if (Increment != null)
            {
                i = Increment.NumberValue;
            }
            var r = new StepBinaryOperandConditional
            {
                Op1 = this.Op,
                Op2 = this.End,
                TruePath = new NameModel(code_label, Quaneno.QCode.Syntax.Location.NO_LOCATION),
                FalsePath = new NameModel(end_label, Quaneno.QCode.Syntax.Location.NO_LOCATION)
            };
            // A negative step uses the same NotEqual test, so the body runs until Op reaches End
            // in either direction.
            if (i >= 0)
            {
                r.OpType = ConditionalOpType.NotEqual;
            }
            else
            {
                r.OpType = ConditionalOpType.NotEqual;
            }
            return r;
        }

        /// <summary>
        /// Chooses the stepping step by increment value: +1 becomes an increment, -1 a decrement,
        /// other negatives a subtraction of the magnitude, and anything else an addition of
        /// Increment.
        /// </summary>
        private Step createStepping()
        {
            var i = 1;
            if (Increment != null)
            {
                i = Increment.NumberValue;
            }
            if (i == 1)
            {
                return new StepVarOpInc(Quaneno.QCode.Syntax.Location.NO_LOCATION, Op);
            }
            else if (i == -1)
            {
                return new StepVarOpDec(Quaneno.QCode.Syntax.Location.NO_LOCATION, Op);
            }
            else if (i < 0)
            {
                // Subtracts the magnitude; for example increment -3 becomes Op = Op - 3 with a new
                // operand of 3.
                return new StepVarOpAssignSub(Quaneno.QCode.Syntax.Location.NO_LOCATION, Op, Op, new Operand(-i));
            }
            else
            {
                // Increment is non-null here, because a missing one counts as 1 and takes the
                // first branch; for example 2 gives Op = Op + 2.
                return new StepVarOpAdd(Quaneno.QCode.Syntax.Location.NO_LOCATION, Op, Op, Increment);
            }
        }

        /// <summary>
        /// Copies the loop's parent, foreground and background paths onto a generated step, so that
        /// step's path checks see the same context as the loop.
        /// </summary>
        private Step fixupStep(Step s)
        {
            s.ParentPath = ParentPath;
            s.FgPath = FgPath;
            s.BgPath = BgPath;
            return s;
        }
    }
}
