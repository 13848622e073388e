/*
 * Turns a do-while loop into a flat list of label, body, condition and jump steps. That list then
 * stands in for the loop in every later pass. ExpandSteps must run before Accept,
 * collectInformation, validate or codegen, because each of them iterates _steps and _steps is null
 * until then. Subclasses supply only the condition step through createConditionStep. This base
 * fixes the layout, so the body always runs once before the first test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    abstract class StepDoWhileBase : Step, IDoWhileStep
    {
        public bool IsInvert { get; set; }
        public IQCodeStep Step { get; set; }
        /// <summary>
        /// Returns null unless the body is a StepSetMacro; otherwise it returns a new list of that
        /// macro's steps.
        /// </summary>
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

        /// <summary>
        /// The visitor reaches this loop node first and then each generated step, including the
        /// body.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor)
        {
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
            foreach (var s in _steps)
            {
                s.validate(ec, provider);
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
        /// Each call takes a fresh id from StepIdCounter, so nested loops get distinct labels, for
        /// example DOWHILE5_START and DOWHILE5_END.
        /// </summary>
        public void ExpandSteps()
        {
	        _steps = new List<Step>();
            var id = StepIdCounter.GetId();
            var label_start = string.Format("DOWHILE{0}_START", id);
            var label_code_end = string.Format("DOWHILE{0}_CODE_END", id);
            var label_end = string.Format("DOWHILE{0}_END", id);

            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_start }));

            // Inverted layout is START, body, CODE_END, a condition targeting END, a jump to
            // START, then END, so a branch taken by the condition leaves the loop.
            if (IsInvert)
            {
                var s_cond = createConditionStep(label_end);
                _steps.Add(fixupStep(this.Step as Step));
                _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code_end }));
                _steps.Add(fixupStep(s_cond));
                _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = label_start }));
                _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_end }));
            }
            else
            {
                // Normal layout is START, body, CODE_END, then a condition targeting START, so a
                // taken branch repeats the loop and anything else falls out after it.
                var s_cond = createConditionStep(label_start);
                _steps.Add(fixupStep(this.Step as Step));
                _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code_end }));
                _steps.Add(fixupStep(s_cond));
            }

            // CODE_END sits just before the condition, so a jump to it skips the rest of the body
            // but still evaluates the loop test.
            JumpLabelName = label_code_end;
        }
        protected abstract StepConditionalBase createConditionStep(string label);
        /// <summary>
        /// Copies the loop's path and macro context onto a generated step, so later passes treat it
        /// as if it stood where the loop did.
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
