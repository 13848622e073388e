/*
 * Lowers a do-while loop into a flat list of labels, the body, a conditional step and jumps, then
 * forwards the visitor, information, validation and codegen passes to that list. ExpandSteps must
 * run before any of those passes, since they iterate _steps, which stays null until then.
 * Subclasses supply only the condition through createConditionStep, and IsInvert decides whether a
 * true condition repeats the loop or leaves it. Labels use DOWHILE plus a per-type counter value,
 * so repeated or nested loops get distinct names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal abstract class StepDoWhileBase : Step, IDoWhileStep
	{
		/// <summary>
		/// Sequence built by ExpandSteps. The body is one of its entries, so every pass reaches the
		/// body through this list.
		/// </summary>
		private List<Step> _steps;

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

		public string JumpLabelName
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the body's children as a new list when the body is a StepCollection, and null
		/// for any other body.
		/// </summary>
		public List<IQCodeStep> Steps
		{
			get
			{
				var collection = this.Step as StepCollection;
				if (collection == null)
					return null;

				return collection.Steps.OfType<IQCodeStep>().ToList();
			}
		}

		public override void Accept(IQCodeModelVisitor visitor)
		{
			base.Accept(visitor);
			foreach (var step in this._steps)
				step.Accept(visitor);
		}

		public override void collectInformation(IServiceProvider provider) {
			foreach (var step in this._steps) {
				step.collectInformation(provider);
			}
		}

		public override void validate(IServiceProvider provider) {
			var errors = provider.GetService<IErrorCollect>();

			// Reports an error when the loop sits in a macro or a subroutine, or directly under a
			// QCodeSentence. The generated steps are still validated afterwards.
			if (this.InMacro || this.InSubroutine || this.ParentPath is QCodeSentence)
				errors.Add(this.Location, QCodeErrorId.BreakStepNotAllowedPlace);

			foreach (var step in this._steps) {
				step.validate(provider);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var codes = new NyasmCodeCollection();

			foreach (var step in this._steps) {
				codes.AddCode(step.codegen(provider));
			}

			return codes;
		}

		public void ExpandSteps()
		{
			var index		= 0;
			index			= StepIdCounter.GetNextId(typeof(StepDoWhileBase));
			var prefix = string.Format("DOWHILE{0}", index);

			if (this.IsInvert)
				this.expandInvertSteps(prefix);
			else
				this.expandNormalSteps(prefix);
		}

		/// <summary>
		/// Normal form is START, body, CODE_END, then the condition jumping back to START when
		/// true; with no false target given, execution continues past it. For counter value 3 the
		/// labels are DOWHILE3_START and DOWHILE3_CODE_END.
		/// </summary>
		private void expandNormalSteps(string prefix) {
			var nextLabel		= prefix + "_START";
			var codeEndLabel	= prefix + "_CODE_END";

			this._steps = new List<Step>();
			var cs		= this.createConditionStep(nextLabel);
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = nextLabel}));
			this._steps.Add(this.fixupStep(this.Step as Step));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = codeEndLabel}));
			this._steps.Add(this.fixupStep(cs));

			this.JumpLabelName = codeEndLabel;
		}

		/// <summary>
		/// Inverted form: a true condition jumps to END and leaves the loop, and otherwise the
		/// unconditional jump returns to START.
		/// </summary>
		private void expandInvertSteps(string prefix) {
			var nextLabel		= prefix + "_START";
			var codeEndLabel	= prefix + "_CODE_END";
			var endLabel		= prefix + "_END";

			this._steps = new List<Step>();
			var cs		= this.createConditionStep(endLabel);
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = nextLabel}));
			this._steps.Add(this.fixupStep(this.Step as Step));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = codeEndLabel}));
			this._steps.Add(this.fixupStep(cs));
			this._steps.Add(this.fixupStep(new StepSystemFunctionJumpLabel(){ Name = nextLabel }));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = endLabel}));

			// In both forms CODE_END sits just before the condition check.
			this.JumpLabelName = codeEndLabel;
		}

		/// <summary>
		/// Puts a generated step under the loop's own parent path and gives it NO_LOCATION when it
		/// has none. The body passed through here must be a Step, because the argument is
		/// dereferenced.
		/// </summary>
		private Step fixupStep(Step s)
		{
			s.ParentPath = this.ParentPath;
			if (s.Location == null)
				s.Location = Syntax.Location.NO_LOCATION;
			return s;
		}

		protected abstract StepConditionalBase createConditionStep(string label);
	}
}
