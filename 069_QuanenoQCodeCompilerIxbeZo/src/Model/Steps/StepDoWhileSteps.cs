using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	/// <summary>
	/// Do-while loop whose condition is a PauseV test.
	/// </summary>
	internal class StepDoWhilePauseV : StepDoWhileBase
	{
		public NumberModel Channel
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalPauseV() {
				Channel = this.Channel,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a Melody test.
	/// </summary>
	internal class StepDoWhileMelody : StepDoWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalMelody() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a PauseM test.
	/// </summary>
	internal class StepDoWhilePauseM : StepDoWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalPauseM() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a ChUsed test.
	/// </summary>
	internal class StepDoWhileChUsed : StepDoWhileBase
	{
		public Operand Channel
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalChUsed() {
				Channel = this.Channel,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a Delay test.
	/// </summary>
	internal class StepDoWhileDelay : StepDoWhileBase
	{
		public Operand Thread
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalDelay() {
				Thread = this.Thread,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a ActionCh test.
	/// </summary>
	internal class StepDoWhileAction : StepDoWhileBase
	{
		public Operand Channel
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalActionCh() {
				Channel = this.Channel,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a PauseA test.
	/// </summary>
	internal class StepDoWhilePauseA : StepDoWhileBase
	{
		public Operand Channel
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalPauseA() {
				Channel = this.Channel,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a PwmIO test.
	/// </summary>
	internal class StepDoWhilePwmIO : StepDoWhileBase
	{
		public Operand Pin
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalPwmIO() {
				Pin = this.Pin,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a PausePwm test.
	/// </summary>
	internal class StepDoWhilePausePwm : StepDoWhileBase
	{
		public Operand Pin
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalPausePwm() {
				Pin = this.Pin,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a Checksum test.
	/// </summary>
	internal class StepDoWhileChecksum : StepDoWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalChecksum() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a I2cAck test.
	/// </summary>
	internal class StepDoWhileI2cAck : StepDoWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalI2cAck() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a IoExpExists test.
	/// </summary>
	internal class StepDoWhileIoExpExists : StepDoWhileBase
	{
		public Operand ExpId
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalIoExpExists() {
				ExpId = this.ExpId,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a ScRx test.
	/// </summary>
	internal class StepDoWhileScRx : StepDoWhileBase
	{
		public ConditionalOpType OpType
		{
			get;
			set;
		}

		public Operand Op
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalScRx() {
				OpType = this.OpType,
				Op = this.Op,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a I2cRx test.
	/// </summary>
	internal class StepDoWhileI2cRx : StepDoWhileBase
	{
		public ConditionalOpType OpType
		{
			get;
			set;
		}

		public Operand Op
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalI2cRx() {
				OpType = this.OpType,
				Op = this.Op,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition is a UartRx test.
	/// </summary>
	internal class StepDoWhileUartRx : StepDoWhileBase
	{
		public ConditionalOpType OpType
		{
			get;
			set;
		}

		public Operand Op
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalUartRx() {
				OpType = this.OpType,
				Op = this.Op,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition compares the received IR value with Value.
	/// </summary>
	internal class StepDoWhileIrRx : StepDoWhileBase
	{
		public ConditionalOpType OpType
		{
			get;
			set;
		}

		public Operand Value
		{
			get;
			set;
		}

		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalRx() {
				OpType = this.OpType,
				Value = this.Value.NumberValue,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// Do-while loop whose condition compares the masked pins of a port.
	/// </summary>
	internal class StepDoWhilePortMaskValue : StepDoWhileBase
	{
		private List<StepPortMask> _portMaskValues = new List<StepPortMask>();

		public Operand Op
		{
			get;
			set;
		}

		public void SetPortMasks(IList<StepPortMask> values) {
			this._portMaskValues.Clear();
			this._portMaskValues.AddRange(values);
		}

		protected override StepConditionalBase createConditionStep(string label) {
			var step = new StepConditionalPortWithMask() {
				Op = this.Op,
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
			step.SetPortMasks(this._portMaskValues);
			return step;
		}
	}

	/// <summary>
	/// Do-while loop whose condition tests a voice channel.
	/// </summary>
	internal class StepDoWhileVoice : StepDoWhileBase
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

	/// <summary>
	/// Do-while loop whose condition compares two operands with Op.
	/// </summary>
	internal class StepDoWhileVarCompare : StepDoWhileBase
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
			return new StepBinaryOperandConditional() {
				Op1		= this.Lhs,
				Op2		= this.Rhs,
				OpType	= this.Op,
				TruePath	= new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}
}
