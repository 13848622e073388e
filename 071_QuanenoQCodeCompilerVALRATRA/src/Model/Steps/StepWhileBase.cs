/*
 * Rewrites a while loop as a flat list of labels, a condition step and jumps, which collection,
 * validation and codegen then walk in place of the loop. ExpandSteps must run before Accept,
 * collectInformation, validate or codegen, since all four iterate the expanded list. Subclasses
 * supply the condition through createConditionStep, which receives the label to jump to.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{

	using System.Collections.Generic;
	using System;
	using System.Linq;

	abstract class StepWhileBase : Step, IWhileStep, IQCodeStep, ICompositeStepAllowsConditionalJump, ILoopStep
	{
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
		/// A fresh list of the body's steps when the body is a StepCollection, otherwise null;
		/// changing the returned list leaves the body unchanged.
		/// </summary>
		public IList<IQCodeStep> Steps
		{
			get
			{
				var col = Step as StepCollection;
				if (col == null)
					return null;

				return col.Steps.Cast<IQCodeStep>().ToList();
			}
		}

		/// <summary>
		/// Set by ExpandSteps to the CODE_END label. A jump there reaches the jump back to START
		/// and so re-tests the condition.
		/// </summary>
		public string JumpLabelName
		{
			get;
			private set;
		}

		private List<Step> _steps;

		public override void Accept(IQCodeModelVisitor visitor)
		{
			base.Accept(visitor);
			foreach (var item in _steps)
			{
				item.Accept(visitor);
			}
		}
		public override void collectInformation(IServiceProvider provider)
		{
			foreach (var item in _steps)
			{
				item.collectInformation(provider);
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			foreach (var item in _steps)
			{
				item.validate(ec, provider);
			}
		}

		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
		{
			Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection col = new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection();
			foreach (var item in _steps)
			{
				col.AddCode(item.codegen(provider));
			}

			return col;
		}

		public void ExpandSteps()
		{

			_steps = new List<Step>();

			var id = StepIdCounter.GetId();

			// With id 7 the labels are WHILE7_START, WHILE7_CODE, WHILE7_CODE_END and WHILE7_END.
			string start_label = string.Format("WHILE{0}_START", id);
			string code_label = string.Format("WHILE{0}_CODE", id);
			string code_end_label = string.Format("WHILE{0}_CODE_END", id);
			string end_label = string.Format("WHILE{0}_END", id);

			// Inverted, the condition jumps straight to END, so the loop is left when it holds.
			// Otherwise it jumps to CODE, and falling through reaches the jump to END.
			if (IsInvert)
			{
				StepConditionalBase condition = createConditionStep(end_label);

				_steps.Add(fixupStep(new StepSystemFunctionLabel()
				{
					Label = start_label
				}));

				_steps.Add(fixupStep(condition));
			}
			else
			{
				StepConditionalBase condition = createConditionStep(code_label);

				_steps.Add(fixupStep(new StepSystemFunctionLabel()
				{
					Label = start_label
				}));

				_steps.Add(fixupStep(condition));

				_steps.Add(fixupStep(new StepSystemFunctionJumpLabel()
				{
					Name = end_label
				}));

				_steps.Add(fixupStep(new StepSystemFunctionLabel()
				{
					Label = code_label
				}));
			}

			// The body must derive from Step; otherwise the cast gives null and fixupStep throws.
			_steps.Add(fixupStep(Step as Step));

			_steps.Add(fixupStep(new StepSystemFunctionLabel()
			{
				Label = code_end_label
			}));

			_steps.Add(fixupStep(new StepSystemFunctionJumpLabel()
			{
				Name = start_label
			}));

			_steps.Add(fixupStep(new StepSystemFunctionLabel()
			{
				Label = end_label
			}));

			JumpLabelName = code_end_label;
		}

		/// <summary>
		/// Copies this loop's ParentPath, FgPath and BgPath onto a generated step so that it
		/// belongs to the same paths as the loop.
		/// </summary>
		Step fixupStep(Step s)
		{
			s.ParentPath = this.ParentPath;
			s.FgPath = this.FgPath;
			s.BgPath = this.BgPath;
			return s;
		}

		protected abstract StepConditionalBase createConditionStep(string label);
	}
}
