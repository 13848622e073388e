/*
 * Lowers a while loop into labels, a conditional step, the body and jumps, and forwards the
 * visitor, collection, validation and codegen passes to that generated list. ExpandSteps must run
 * first, since _steps is null until then. Subclasses supply only the condition step, which gets a
 * single true-branch label, and IsInvert decides whether that label leaves the loop or enters the
 * body. Labels come from a per-type counter as WHILE{n}_START, WHILE{n}_CODE and WHILE{n}_END.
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
	internal abstract class StepWhileBase : Step, IWhileStep
	{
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

			// Reports an error in a macro or a subroutine, or directly under a QCodeSentence. The
			// generated steps are still validated.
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
			this._steps		= new List<Step>();
			var index		= StepIdCounter.GetNextId(typeof(StepWhileBase));
			var startLabel	= string.Format("WHILE{0}_START", index);
			var codeLabel	= string.Format("WHILE{0}_CODE", index);
			var endLabel	= string.Format("WHILE{0}_END", index);

			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = startLabel}));
			// Inverted form: a true condition jumps to END, and otherwise execution runs into the
			// body.
			if (this.IsInvert)
			{
				var cs	= this.createConditionStep(endLabel);
				this._steps.Add(this.fixupStep(cs));
			}
			else
			{
				// Normal form: a true condition jumps to CODE, and otherwise the following jump
				// leaves through END. For counter 1 the order is WHILE1_START, the test, a jump to
				// WHILE1_END, WHILE1_CODE, the body, a jump to WHILE1_START, then WHILE1_END.
				var cs		= this.createConditionStep(codeLabel);
				this._steps.Add(this.fixupStep(cs));
				this._steps.Add(this.fixupStep(new StepSystemFunctionJumpLabel() { Name = endLabel}));
				this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = codeLabel}));
			}
			this._steps.Add(this.fixupStep(this.Step as Step));
			// After the body, control always returns to START to test again.
			this._steps.Add(this.fixupStep(new StepSystemFunctionJumpLabel(){ Name = startLabel }));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = endLabel}));

			// JumpLabelName names START, where the condition is tested.
			this.JumpLabelName = startLabel;
		}

		/// <summary>
		/// Gives each generated step the loop's parent path, and NO_LOCATION when its location is
		/// unset. The body must be a Step, because the argument is dereferenced.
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
