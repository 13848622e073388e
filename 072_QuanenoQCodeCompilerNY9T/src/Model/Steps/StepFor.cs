/*
 * Models a counted for-loop over an operand with start, end and optional increment operands.
 * ExpandSteps rewrites the loop into a flat sequence: an initial assignment, a labelled
 * comparison, the body, a stepping operation and a jump back to the start. That sequence is what
 * collectInformation, validate and codegen then traverse. ExpandSteps must run before those
 * passes, because _steps is null until it does. The sign and size of Increment decide the
 * comparison operator and the kind of stepping step, with 1 assumed when Increment is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepFor : Step, IForStep
    {
        public Operand Op { get; set; }
        /// <summary>
        /// Null when Op is not an NY9TOperand, and the same holds for the other cast helpers below.
        /// </summary>
        private NY9TOperand _opImpl { get { return Op as NY9TOperand; } }

        public Operand Start { get; set; }
        private NY9TOperand _startImpl { get { return Start as NY9TOperand; } }

        public Operand End { get; set; }
        private NY9TOperand _endImpl { get { return End as NY9TOperand; } }

        public Operand Increment { get; set; }
        private NY9TOperand _incrementImpl { get { return Increment as NY9TOperand; } }

        public IQCodeStep Step { get; set; }
        private Step _stepImpl { get { return this.Step as Step; } }

        public List<IQCodeStep> Steps
        {
            get
            {
                var s = this.Step as StepSetMacro;
                if (s == null)
                {
                    return null;
                }
                return s.Steps.Cast<IQCodeStep>().ToList();
            }
        }
        public string JumpLabelName { get; private set; }

        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            foreach (var step in _steps)
            {
                step.Accept(visitor);
            }
            // After ExpandSteps the body is also in _steps, so the visitor reaches it once through
            // the list and once more here.
            if (_stepImpl != null)
            {
                _stepImpl.Accept(visitor);
            }
        }
        /// <summary>
        /// Registers the start, end and increment operands with the operand service; Op itself is
        /// not registered here.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var s_op = provider.GetService<IOperandService>();
            if (_startImpl != null)
            {
                s_op.findOperand(_startImpl);
            }
            if (_endImpl != null)
            {
                s_op.findOperand(_endImpl);
            }
            if (_incrementImpl != null)
            {
                s_op.findOperand(_incrementImpl);
            }
            foreach (var step in _steps)
            {
                step.collectInformation(provider);
            }
            if (_stepImpl != null)
            {
                _stepImpl.collectInformation(provider);
            }
        }
        /// <summary>
        /// Start and end are checked against a rule that combines a NUMBER minimum of 0 with the
        /// REGISTER and REGISTER8 types. Increment must be a NUMBER.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var s_op = provider.GetService<IOperandService>();
            var vars = new[] { _startImpl, _endImpl };

            foreach (var op in vars.Where(op => op != null))
            {
                s_op.validateOperand(ec, op);

                ParameterRules.Apply(NY9TParameterRules.OfNY9TType(
                    ParameterRules.Or(
                        ParameterRules.Min(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0)),
                                       NY9TSymbolType.REGISTER,
                                       NY9TSymbolType.REGISTER8), op).PopulateTo(ec);
            }

            if (_incrementImpl != null)
            {
                s_op.validateOperand(ec, _incrementImpl);
                ParameterRules.Apply(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), Increment).PopulateTo(ec);
            }

            foreach (var step in _steps)
            {
                step.validate(ec, provider);
            }
            if (_stepImpl != null)
            {
                _stepImpl.validate(ec, provider);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var sb = new NyasmCodeCollection();
            foreach (var s in _steps)
            {
                sb.AddCode(s.codegen(provider));
            }
            return sb;
        }
        /// <summary>
        /// Layout is Op = Start, START, a conditional to CODE or END, CODE, body, CODE_END,
        /// stepping, a jump to START, then END. The test therefore runs before the first pass, and
        /// the body may run zero times.
        /// </summary>
        public void ExpandSteps()
        {
            var id = StepIdCounter.GetId();
            var label_start = string.Format("FOR{0}_START", id);
            var label_code = string.Format("FOR{0}_CODE", id);
            var label_code_end = string.Format("FOR{0}_CODE_END", id);
            var label_end = string.Format("FOR{0}_END", id);

            // _steps is rebuilt on every call, while each call also takes a new id, so labels
            // never repeat between expansions.
            _steps = new List<Step>();
            _steps.Add(fixupStep(new StepVarAssign(Quaneno.QCode.Syntax.Location.NO_LOCATION, _opImpl, _startImpl)));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_start }));
            _steps.Add(fixupStep(createConditional(label_code, label_end)));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code }));
            _steps.Add(fixupStep(_stepImpl));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code_end }));
            _steps.Add(fixupStep(createStepping()));
            _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = label_start }));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_end }));

            // A jump to CODE_END skips the rest of the body but still runs the stepping and the
            // test.
            JumpLabelName = label_code_end;
        }
        /// <summary>
        /// The increment sign picks the comparison: zero or positive gives OP_LT, and negative
        /// gives OP_GT. For example, start 0, end 3, increment 1 runs the body for 0, 1 and 2. With
        /// start 5, end 0, increment -2 the loop keeps going while Op &gt; 0.
        /// </summary>
        private Step createConditional(string code_label, string end_label)
        {
            // With no Increment, 1 is assumed, matching the default in createStepping.
            int typeId = 1;
            if (Increment != null)
            {
                typeId = Increment.NumberValue;
            }
            var s = new StepConditional { Op1 = _opImpl, Op2 = _endImpl, TruePath = new NameModel(code_label, Quaneno.QCode.Syntax.Location.NO_LOCATION), FalsePath = new NameModel(end_label, Quaneno.QCode.Syntax.Location.NO_LOCATION) };
            if (typeId >= 0)
            {
                s.OpType = ConditionalOpType.OP_LT;
            }
            else
            {
                s.OpType = ConditionalOpType.OP_GT;
            }
            return s;
        }
        /// <summary>
        /// Picks the cheapest stepping step: 1 becomes an increment and -1 a decrement. Other
        /// negatives subtract the magnitude, so -3 becomes Op = Op - 3. Anything else, including 0
        /// and values above 1, adds the Increment operand itself.
        /// </summary>
        private Step createStepping()
        {
            int typeId = 1;
            if (Increment != null)
            {
                typeId = Increment.NumberValue;
            }
            if (typeId == 1)
            {
                return new StepVarOpInc(Quaneno.QCode.Syntax.Location.NO_LOCATION, _opImpl);
            }
            else if (typeId == -1)
            {
                return new StepVarOpDec(Quaneno.QCode.Syntax.Location.NO_LOCATION, _opImpl);
            }
            else if (typeId < 0)
            {
                // A new positive operand is built from the negated value, because the subtract
                // step takes the amount rather than a signed value.
                return new StepVarOpAssignSub(Quaneno.QCode.Syntax.Location.NO_LOCATION, _opImpl, _opImpl, new NY9TOperand(-typeId));
            }
            else
            {
                return new StepVarOpAdd(Quaneno.QCode.Syntax.Location.NO_LOCATION, _opImpl, _opImpl, _incrementImpl);
            }
        }
        /// <summary>
        /// Gives each generated step the loop's parent, background and foreground paths and its
        /// macro, so they resolve as if written in the loop's place.
        /// </summary>
        private Step fixupStep(Step s)
        {
            s.ParentPath = ParentPath;
            s.BgPath = BgPath;
            s.FgPath = FgPath;
            s.Macro = Macro;
            return s;
        }

        private List<Step> _steps;
    }
}
