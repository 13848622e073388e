namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{

	using System.Collections.Generic;
	using System;
	using System.Linq;

	/// <summary>
	/// Loop step that runs its body once and then repeats it while the condition holds, as
	/// StepWhileBase with the test after the body. ExpandSteps must run first, because Accept,
	/// collectInformation, validate and codegen all walk the list it builds.
	/// </summary>
	abstract class StepDoWhileBase : Step, IDoWhileStep, IQCodeStep, ICompositeStepAllowsConditionalJump, ILoopStep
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
		/// Null unless the body is a StepCollection; otherwise a fresh list is built on each call.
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
		/// Set by ExpandSteps to the CODE_END label, which sits just before the condition.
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
			var col = new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection();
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

			string start_label = string.Format("DOWHILE{0}_START", id);
			string code_end_label = string.Format("DOWHILE{0}_CODE_END", id);
			string end_label = string.Format("DOWHILE{0}_END", id);

			_steps.Add(fixupStep(new StepSystemFunctionLabel()
			{
				Label = start_label
			}));

			// The body must derive from Step, since fixupStep writes to the cast result.
			_steps.Add(fixupStep(Step as Step));

			_steps.Add(fixupStep(new StepSystemFunctionLabel()
			{
				Label = code_end_label
			}));

			// Normal: the condition jumps back to START. Inverted: it jumps out to END, and
			// falling through reaches the jump back to START.
			if (IsInvert)
			{
				_steps.Add(fixupStep(createConditionStep(end_label)));
				_steps.Add(fixupStep(new StepSystemFunctionJumpLabel()
				{
					Name = start_label
				}));
				_steps.Add(fixupStep(new StepSystemFunctionLabel()
				{
					Label = end_label
				}));
			}
			else
			{
				_steps.Add(fixupStep(createConditionStep(start_label)));
			}

			JumpLabelName = code_end_label;
		}

		/// <summary>
		/// Generated steps take this loop's paths, so they are checked and placed as if written
		/// where the loop is.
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
