/*
 * Abstract base that lowers a while loop into labels, jumps and a test supplied by the subclass.
 * ExpandSteps builds all of these into a private list. Accept, collectInformation, validate and
 * codegen then walk that list in order, so ExpandSteps must run first. Subclasses decide only the
 * test, through createConditionStep. IsInvert chooses whether a passing test enters the body or
 * leaves the loop.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal abstract class StepWhileBase : Step, IWhileStep, ILoopStep
    {
        /// <summary>
        /// Generated steps in execution order; null until ExpandSteps runs.
        /// </summary>
        private List<Step> _steps;
        /// <summary>
        /// When true, a passing test exits the loop instead of entering the body.
        /// </summary>
        public bool IsInvert { get; set; }
        public IQCodeStep Step { get; set; }

        /// <summary>
        /// Null unless the body is a StepCollection; otherwise a new list of its children.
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
        /// Set to the CODE_END label, just before the jump back to START, so a jump there ends the
        /// current pass and retests.
        /// </summary>
        public string JumpLabelName { get; private set; }
               
        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The body is visited only through the generated list, where ExpandSteps placed it.
            base.Accept(visitor);
            foreach (var s in _steps)
            {
                s.Accept(visitor);
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            foreach (var s in _steps)
            {
                s.collectInformation(provider);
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

            foreach (var s in _steps)
            {
                s.validate(ec, provider);
            }
        }
                       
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
            _steps = new List<Step>();
            // The id is embedded in all four labels; for example, id 3 gives WHILE3_START,
            // WHILE3_CODE, WHILE3_CODE_END and WHILE3_END.
            var myId = StepIdCounter.GetId();
            var code_start_label = $"WHILE{myId}_START";
            var code_label = $"WHILE{myId}_CODE";
            var code_end_label = $"WHILE{myId}_CODE_END";
            var end_label = $"WHILE{myId}_END";
            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = code_start_label
                    }
                )
            );
            if (IsInvert)
            {                
                // Inverted form: a passing test jumps straight to END; otherwise execution
                // continues into the body, so the body repeats while the test fails.
                var c = createConditionStep(end_label);
                _steps.Add(fixupStep(c));
            }
            else
            {
                // Normal form: a passing test jumps to CODE. The following jump to END runs only
                // when it did not, so the body repeats while the test passes.
                var c = createConditionStep(code_label);                
                _steps.Add(fixupStep(c));
                _steps.Add(
                    fixupStep(
                        new StepSystemFunctionJumpLabel
                        {
                            Name = end_label
                        }
                    )
                );
                _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = code_label
                    }
                ));
            }
            // The body sits between CODE and CODE_END and takes the loop's path context through
            // fixupStep.
            _steps.Add(
                fixupStep(this.Step as Step)
            );
            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = code_end_label
                    }
                ));
            // Unconditional jump back to START, so the test runs again before every pass.
            _steps.Add(
               fixupStep(
                    new StepSystemFunctionJumpLabel
                    {
                        Name = code_start_label
                    }
                )
            );
            _steps.Add(
                fixupStep(
                    new StepSystemFunctionLabel
                    {
                        Label = end_label
                    }
                ));            
            JumpLabelName = code_end_label;
           
        }

        /// <summary>
        /// Copies the loop's parent, foreground and background paths onto a generated step, so its
        /// path checks see the loop's context.
        /// </summary>
        private Step fixupStep(Step s)
        {
            s.ParentPath = ParentPath;
            s.FgPath = FgPath;
            s.BgPath = BgPath;
            return s;
        }
               

        /// <summary>
        /// Returns the test step that jumps to the given label when its condition holds.
        /// </summary>
        protected abstract StepConditionalBase createConditionStep(string label);
    }
}
