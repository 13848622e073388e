/*
 * Rewrites a while loop into a flat list of label, condition, body and jump steps. That list then
 * stands in for the loop during visiting, information collection, validation and code generation.
 * ExpandSteps must be called first, because _steps stays null until then and every pass iterates
 * it. Subclasses provide only the condition step, built from a target label. The layout always
 * tests before the body, so the body may run zero times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    #region While

    abstract class StepWhileBase : Step, IWhileStep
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
        /// A fresh id per call keeps the labels of nested or repeated loops distinct, for example
        /// WHILE7_START and WHILE7_END.
        /// </summary>
        public void ExpandSteps()
        {
	        _steps = new List<Step>();

            var id = StepIdCounter.GetId();
            var label_start = string.Format("WHILE{0}_START", id);
            var label_code = string.Format("WHILE{0}_CODE", id);
            var label_code_end = string.Format("WHILE{0}_CODE_END", id);
            var label_end = string.Format("WHILE{0}_END", id);

            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_start }));

            // Inverted layout is START, a condition targeting END, body, CODE_END, a jump to
            // START, then END.
            if (IsInvert)
            {
                var s_cond = createConditionStep(label_end);
                _steps.Add(fixupStep(s_cond));						// true -> exit
            }
            else
            {
                // Normal layout adds a jump to END and a CODE label. The condition jumps over that
                // exit into the body, and any other outcome leaves the loop.
                var s_cond = createConditionStep(label_code);
                _steps.Add(fixupStep(s_cond));						// true -> run steps
                _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = label_end }));
                _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code }));
            }
            _steps.Add(fixupStep(this.Step as Step));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code_end }));
            _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = label_start }));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_end }));

            // CODE_END is followed by the jump to START, so a jump to it ends the current pass and
            // re-runs the test.
            JumpLabelName = label_code_end;
        }
        protected abstract StepConditionalBase createConditionStep(string label);
        /// <summary>
        /// Copies the loop's path context and macro onto each generated step, so they are checked
        /// and emitted as if they stood in the loop's place.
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

    #endregion
}
