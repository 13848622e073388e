/*
 * Holds the two concrete while-loop variants. Each turns its own data into a conditional step
 * whose true branch jumps to the label StepWhileBase passes in: one compares two operands with a
 * relational operator, and the other tests a voice channel.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepWhileVarCompare : StepWhileBase
	{
		public Operand Lhs
		{
			get;
			set;
		}

		public Operand Rhs
		{
			get;
			set;
		}

		public ConditionalOpType Op
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			// Only TruePath is set. The false outcome is left to the steps StepWhileBase places
			// after this one.
			return new StepBinaryOperandConditional() {
				Op1		= this.Lhs,
				Op2		= this.Rhs,
				OpType	= this.Op,
				TruePath	= new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	internal class StepWhileVoice : StepWhileBase
	{
		public NumberModel Channel
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalVoice() {
				Channel = this.Channel,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}
}
