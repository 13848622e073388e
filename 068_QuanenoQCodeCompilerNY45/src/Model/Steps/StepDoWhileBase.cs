/*
 * Models a do-while loop for one condition kind and lowers it into a flat list of generated steps.
 * ExpandSteps must run first: it builds _steps from labels, the body Step and the test step from
 * the subclass's createConditionStep. Accept, collectInformation, validate and codegen only walk
 * that list, so calling any of them before expansion throws on the null list. The normal form
 * jumps back to the start while the condition is true. The inverted form leaves on true and
 * otherwise jumps back.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal abstract class StepDoWhileBase : Step, IDoWhileStep, ICompositeStepAllowsConditionalJump, ILoopStep
    {
        /// <summary>
        /// Returns the loop's test step with its true branch aimed at label; subclasses copy their
        /// own condition operands into it.
        /// </summary>
        protected abstract StepConditionalBase createConditionStep(string label);

        public bool IsInvert { get; set; }
        public IQCodeStep Step { get; set; }

        /// <summary>
        /// Child steps of the body when it is a StepCollection; any other body, including null,
        /// yields null. Each call builds a new list.
        /// </summary>
        public List<IQCodeStep> Steps {
            get {
                if (Step is StepCollection) {
                    StepCollection sc = Step as StepCollection;
                    return sc.Steps.Cast<IQCodeStep>().ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Set by ExpandSteps to the _CODE_END label, which sits after the body and before the
        /// test; null until then.
        /// </summary>
        public string JumpLabelName { get; private set; }

        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            foreach (var s in _steps)
            {
                s.Accept(visitor);
            }
        }

        /// <summary>
        /// Filled only by ExpandSteps; replaced on each expansion.
        /// </summary>
        private List<Step> _steps;


        public override void collectInformation(IServiceProvider provider)
        {
            foreach (var step in _steps)
            {
                step.collectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            foreach (var step in _steps)
            {
                step.validate(ec, provider);
            }

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var ret = new NyasmCodeCollection();
            // Code is emitted in _steps order, so the label positions around the body and the test
            // follow the expansion order exactly.
            foreach (var s in _steps)
            {
                ret.AddCode(s.codegen(provider));

            }
            return ret;
        }

        public void ExpandSteps()
        {
            // Example: id 7 gives prefix DOWHILE7 and the labels DOWHILE7_START, DOWHILE7_CODE_END
            // and, when inverted, DOWHILE7_END.
            var id = StepIdCounter.GetId();
            var prefix = String.Format("DOWHILE{0}", id);
            if (IsInvert)
            {
                expandInvertSteps(prefix);
            }
            else
            {
                expandNormalSteps(prefix);
            }
        }

        private void expandNormalSteps(string prefix)
        {
            System.String startLabelName = String.Concat(prefix, "_START");
            System.String endLabelName = String.Concat(prefix, "_CODE_END");
            _steps = new List<Step>();
            // The test jumps to _START when true, so the body repeats while the condition holds
            // and falls through once it fails.
            var conditional = createConditionStep(startLabelName);
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = startLabelName }));
            _steps.Add(fixupStep(this.Step as Step));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = endLabelName }));
            _steps.Add(fixupStep(conditional));
            this.JumpLabelName = endLabelName;
        }

        private void expandInvertSteps(string prefix)
        {
            System.String startLabelName = String.Concat(prefix, "_START");
            System.String endLabelName = String.Concat(prefix, "_CODE_END");
            System.String jumpTrueLabelName = String.Concat(prefix, "_END");
            _steps = new List<Step>();
            // A true test jumps to _END past the loop; a false one falls into the unconditional
            // jump back to _START, so the body repeats until the condition becomes true.
            var conditional = createConditionStep(jumpTrueLabelName);
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = startLabelName }));
            _steps.Add(fixupStep(this.Step as Step));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = endLabelName }));
            _steps.Add(fixupStep(conditional));
            _steps.Add(fixupStep(new StepSystemFunctionJumpLabel { Name = startLabelName }));
            _steps.Add(fixupStep(new StepSystemFunctionLabel { Label = jumpTrueLabelName }));
            this.JumpLabelName = endLabelName;
        }

        private Step fixupStep(Step s)
        {
            // Generated labels, body and test take this loop's paths and macro, so later passes
            // treat them in the same context as the loop.
            s.ParentPath = ParentPath;
            s.BgPath = BgPath;
            s.FgPath = FgPath;
            s.Macro = Macro;
            return s;
        }
    }
}
