/*
 * Lowers a counted for loop into a flat step list. The list assigns Start to the counter, places a
 * START label, tests the counter against End, runs the body, updates the counter and jumps back,
 * ending at an END label. ExpandSteps builds that list and must run before the visitor,
 * collection, validation or codegen passes, which iterate it. Codegen only concatenates the
 * generated steps' code. The sign of the increment picks the comparison, and its value picks
 * increment, decrement, subtraction or addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepFor : Step, IForStep
	{
		/// <summary>
		/// Built by ExpandSteps and null before then; it includes the body step.
		/// </summary>
		private List<Step> _steps;

		public Operand Op
		{
			get;
			set;
		}

		public Operand Start
		{
			get;
			set;
		}

		public Operand End
		{
			get;
			set;
		}

		public Operand Increment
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
		/// The body as a Step, or null when it is absent or of another type.
		/// </summary>
		private Step _stepImpl { get { return this.Step as Step; } }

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
			if (this._stepImpl != null)
				this._stepImpl.Accept(visitor);
		}

		/// <summary>
		/// Resolves the bound and increment operands through the operand service before the
		/// generated steps and the body gather their own information.
		/// </summary>
		public override void collectInformation(IServiceProvider provider) {
			var operandService = provider.GetService<IOperandService>();

			if (this.Start != null)
				operandService.FindOperand(this.Start);

			if (this.End != null)
				operandService.FindOperand(this.End);

			if (this.Increment != null)
				operandService.FindOperand(this.Increment);

			foreach (var step in this._steps) {
				step.collectInformation(provider);
			}
			if (this._stepImpl != null)
				this._stepImpl.collectInformation(provider);
		}

		public override void validate(IServiceProvider provider) {
			var errors = provider.GetService<IErrorCollect>();
			if ( this.InMacro || this.InSubroutine || this.ParentPath is QCodeSentence )
				errors.Add(this.Location, QCodeErrorId.BreakStepNotAllowedPlace);

			var operandService = provider.GetService<IOperandService>();
			// Start and End, when present, go through a rule that admits a number of at least 0, a
			// variable or a register.
			foreach (var op in new[] { this.Start, this.End }.Where(op => op != null)) {
				operandService.ValidateOperand(provider,op);
				ParameterRules.Apply(
					ParameterRules.OfType(
						ParameterRules.Or(
							ParameterRules.Min(ParameterRules.OfType(SymbolType.Number), 0)
							),
						SymbolType.Variable, SymbolType.Register
					),
					op
				).PopulateTo(errors);
			}
			// The Increment must be a plain number, because its NumberValue picks the comparison
			// and the stepping step at expansion.
			if (this.Increment != null) {
				operandService.ValidateOperand(provider,this.Increment);
				ParameterRules.Apply(
					ParameterRules.OfType(SymbolType.Number),
					this.Increment
				).PopulateTo(errors);
			}

			foreach (var step in this._steps) {
				step.validate(provider);
			}
			if (this._stepImpl != null)
				this._stepImpl.validate(provider);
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
			// Each call takes a new counter value, so value 2 gives FOR2_START, FOR2_CODE and
			// FOR2_END. Calling it again rebuilds the list under new labels.
			index			= StepIdCounter.GetNextId(typeof(StepFor));
			var prefix		= string.Format("FOR{0}_START", index);
			var codeLabel	= string.Format("FOR{0}_CODE", index);
			var endLabel	= string.Format("FOR{0}_END", index);

			this._steps		= new List<Step>();
			this._steps.Add(this.fixupStep(new StepVarAssign(Syntax.Location.NO_LOCATION, this.Op, this.Start)));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = prefix }));
			this._steps.Add(this.fixupStep(this.createConditional(codeLabel, endLabel)));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = codeLabel }));
			this._steps.Add(this.fixupStep(this._stepImpl));
			this._steps.Add(this.fixupStep(this.createStepping()));
			this._steps.Add(this.fixupStep(new StepSystemFunctionJumpLabel() { Name = prefix }));
			this._steps.Add(this.fixupStep(new StepSystemFunctionLabel() { Label = endLabel }));

			// JumpLabelName is the START label, where the test runs again.
			this.JumpLabelName = prefix;
		}

		/// <summary>
		/// Builds the loop test comparing Op with End: true jumps to the body label, and false
		/// jumps to the end label. A missing Increment counts as 1. A zero or positive increment
		/// uses greater-than-or-equal, and a negative one uses less-than-or-equal, so Increment -2
		/// gives RelationalLessThanEquals.
		/// </summary>
		private Step createConditional(string code_label, string end_label) {
			var inc_value = 1;
			if (this.Increment != null)
				inc_value = this.Increment.NumberValue;

			var cs = new StepBinaryOperandConditional() {
				Op1 = this.Op,
				Op2 = this.End,
				TruePath = new NameModel(code_label, Syntax.Location.NO_LOCATION),
				FalsePath = new NameModel(end_label, Syntax.Location.NO_LOCATION)
			};

			if (inc_value >= 0) {
				cs.OpType = ConditionalOpType.RelationalGreaterThanEquals;
			} else {
				cs.OpType = ConditionalOpType.RelationalLessThanEquals;
			}

			return cs;
		}

		/// <summary>
		/// Picks the counter update from the increment, which defaults to 1. A value of 1
		/// increments and -1 decrements. Other negatives subtract the magnitude, so -3 becomes a
		/// subtraction of a new operand 3. Anything else, 0 included, adds the Increment operand
		/// itself. A null Increment never reaches the add branch, because it counts as 1.
		/// </summary>
		private Step createStepping() {
			var inc_value = 1;
			if (this.Increment != null)
				inc_value = this.Increment.NumberValue;

			if (inc_value == 1) {
				return new StepVarOpInc(Syntax.Location.NO_LOCATION, this.Op);
			}
			else if (inc_value == -1) {
				return new StepVarOpDec(Syntax.Location.NO_LOCATION, this.Op);
			}
			else if (inc_value < 0) {
				return new StepVarOpSub(Syntax.Location.NO_LOCATION, this.Op, this.Op, new Operand(-inc_value));
			}

			return new StepVarOpAdd(Syntax.Location.NO_LOCATION, this.Op, this.Op, this.Increment);
		}

		/// <summary>
		/// Gives each generated step the loop's parent path, and NO_LOCATION when its location is
		/// unset.
		/// </summary>
		private Step fixupStep(Step s)
		{
			s.ParentPath = this.ParentPath;
			if (s.Location == null)
				s.Location = Syntax.Location.NO_LOCATION;
			return s;
		}
	}

}
