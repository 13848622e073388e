/*
 * Lowers while loops into flat step lists shared by all subclasses, which supply only
 * createConditionStep to build a conditional that jumps to the label it is given. ExpandSteps
 * builds the list of labels, that conditional, the body and a back jump. Accept,
 * collectInformation, validate and codegen only iterate this list, so ExpandSteps must run before
 * any of them. JumpLabelName names the label after the body, so a jump there goes back to the
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Services;

using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Interfaces;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal abstract partial class StepWhileBase : Step, IWhileStep, ICompositeStepAllowsConditionalJump
    {
        protected abstract StepConditionalBase createConditionStep(string label);

        public bool IsInvert { get; set; }
        public IQCodeStep Step { get; set; }
        
        public List<IQCodeStep> Steps
        {
            get
            {
                var cs = Step as StepCollection;
                if (cs == null) return null;
                return cs.Steps.Cast<IQCodeStep>().ToList();
            }
        }
        
        public string JumpLabelName { get; private set; }
        
        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            foreach (var es in _steps)
                es.Accept(visitor);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            foreach (var es in _steps)
                es.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            foreach(var es in _steps)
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
    partial class StepWhileBase
    {
        private List<Step> _steps;
        public void ExpandSteps()
        {
            _steps = new List<Step>();
            var stepId = StepIdCounter.GetId();

            var label_start = String.Format("WHILE{0}_START", stepId);
            var label_code = String.Format("WHILE{0}_CODE", stepId);
            var label_code_end = String.Format("WHILE{0}_CODE_END", stepId);
            var label_while_end = String.Format("WHILE{0}_END", stepId);

            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_start }));

            // In the normal form the conditional targets WHILEn_CODE and is followed by an
            // unconditional jump to WHILEn_END. In the inverted form it targets WHILEn_END
            // directly, so meeting the condition leaves the loop and the body sits right after it.
            if(IsInvert == false)
            {
                var block = createConditionStep(label_code);
                _steps.Add(fixupStep(block));
                _steps.Add(fixupStep(new StepSystemFunctionJumpLabel {  Name = label_while_end }));
                _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code }));
            }
            else
            {
                var block = createConditionStep(label_while_end);
                _steps.Add(fixupStep(block));
            }

            _steps.Add(fixupStep(Step as Step));

            // CODE_END lies between the body and the back jump, so a jump to JumpLabelName returns
            // to START and re-tests the condition.
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_code_end }));
            _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = label_start }));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = label_while_end }));

            JumpLabelName = label_code_end;
        }
        // Fixup the while's in-side steps.
        private Step fixupStep(Step s)
        {
            // Gives every generated step and the body the loop's parent path, background path,
            // foreground path and macro, so they share the loop's context.
            s.ParentPath = ParentPath;
            s.BgPath = BgPath;
            s.FgPath = FgPath;
            s.Macro = Macro;
            return s;
        }
    }
}
