/*
 * Lowers a do-while loop into a flat list of label, body, conditional and jump steps, then
 * forwards each compiler pass to that list. ExpandSteps has to run before Accept,
 * collectInformation, validate or codegen, because all four iterate _steps and it is null until
 * then. Subclasses supply only the condition through createConditionStep, and IsInvert decides
 * which label that condition targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    abstract class StepDoWhileBase : Step, IDoWhileStep, ICompositeStepAllowsConditionalJump, ILoopStep
    {
        /// <summary>
        /// The expanded steps in emit order. ExpandSteps rebuilds this list from scratch on every
        /// call.
        /// </summary>
        private List<Step> _steps;

        /// <summary>
        /// Must return a conditional whose TruePath is the given label. ExpandSteps passes the
        /// START label for a normal loop and the END label for an inverted one.
        /// </summary>
        protected abstract StepConditionalBase createConditionStep(string label);

        public bool IsInvert
        {
            get;
            set;
        }

        public IQCodeStep Step
        {
            get;
            set;
        }

        /// <summary>
        /// When the body is a StepCollection, its children are copied into a new list; any other
        /// body gives null.
        /// </summary>
        public IList<IQCodeStep> Steps
        {
            get
            {
                var c = Step as StepCollection;
                if ( null == c ) return null;
                return c.Steps.Cast<IQCodeStep>().ToList();
            }
        }

        /// <summary>
        /// Set by ExpandSteps to the CODE_END label, which sits right after the body. A jump there
        /// skips the rest of the body and reaches the condition test.
        /// </summary>
        public string JumpLabelName
        {
            get; private set;
        }

        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The loop itself is visited before its expanded steps.
            base.Accept(visitor);

            foreach ( var s in _steps ) s.Accept(visitor);
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            foreach ( var s in _steps ) s.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // Subroutines, macros and QCodeSentence paths reject the loop. Its expanded steps are
            // still validated, so their own errors are reported as well.
            if ( InSubroutine || InMacro || ( FgPath is QCodeSentence ) )
            {
                ec.Add(Location, QCodeErrorId.DowhileNotAllowed);
            }

            foreach ( var s in _steps ) s.validate(ec, provider);
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(System.IServiceProvider provider)
        {
            // The loop has no code of its own; its output is its children's code joined in order.
            var code = new NyasmCodeCollection();

            foreach ( var s in _steps )
            {
                code.AddCode(s.codegen(provider));
            }

            return code;
        }

        public void ExpandSteps()
        {
            _steps = new List<Step>();

            // One id per loop keeps the labels unique. With id 7 they are DOWHILE7_START,
            // DOWHILE7_CODE_END and DOWHILE7_END.
            var stepId = StepIdCounter.GetId();
            var labelStart = string.Format("DOWHILE{0}_START", stepId);
            var labelCodeEnd = string.Format("DOWHILE{0}_CODE_END", stepId);
            var labelEnd = string.Format("DOWHILE{0}_END", stepId);

            // Inverted form: when the condition holds, control goes to END and leaves the loop;
            // otherwise the explicit jump returns to START.
            if ( IsInvert )
            {
                var conditionStep = createConditionStep(labelEnd);
                _steps.Add(fixupStep(
                    new StepSystemFunctionLabel { Label = labelStart }
                ));
                _steps.Add(fixupStep(Step as Step));
                _steps.Add(fixupStep(
                    new StepSystemFunctionLabel { Label = labelCodeEnd }
                ));
                _steps.Add(fixupStep(
                    conditionStep
                ));
                _steps.Add(fixupStep(
                    new StepSystemFunctionJumpLabel { Name = labelStart }
                ));
                _steps.Add(fixupStep(
                    new StepSystemFunctionLabel { Label = labelEnd }
                ));
            }
            else
            {
                // Normal form: when the condition holds, control goes back to START; otherwise it
                // falls out of the loop. The END label is built but never emitted here.
                var conditionStep = createConditionStep(labelStart);
                _steps.Add(fixupStep(
                    new StepSystemFunctionLabel { Label = labelStart }
                ));
                _steps.Add(fixupStep(Step as Step));
                _steps.Add(fixupStep(
                    new StepSystemFunctionLabel { Label = labelCodeEnd }
                ));
                _steps.Add(fixupStep(
                    conditionStep
                ));
            }

            JumpLabelName = labelCodeEnd;
        }

        /// <summary>
        /// Gives a generated step the loop's parent, foreground and background paths, so it sits in
        /// the same paths as the loop.
        /// </summary>
        private Step fixupStep(Step s)
        {
            s.ParentPath = this.ParentPath;
            s.FgPath = this.FgPath;
            s.BgPath = this.BgPath;
            return s;
        }
    }
}
