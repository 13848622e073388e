using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	/// <summary>
	/// While loop whose condition is a PauseV test.
	/// </summary>
	internal class StepWhilePauseV : StepWhileBase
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
	/// While loop whose condition is a Melody test.
	/// </summary>
	internal class StepWhileMelody : StepWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalMelody() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// While loop whose condition is a PauseM test.
	/// </summary>
	internal class StepWhilePauseM : StepWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalPauseM() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// While loop whose condition is a ChUsed test.
	/// </summary>
	internal class StepWhileChUsed : StepWhileBase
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
	/// While loop whose condition is a Delay test.
	/// </summary>
	internal class StepWhileDelay : StepWhileBase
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
	/// While loop whose condition is a ActionCh test.
	/// </summary>
	internal class StepWhileAction : StepWhileBase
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
	/// While loop whose condition is a PauseA test.
	/// </summary>
	internal class StepWhilePauseA : StepWhileBase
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
	/// While loop whose condition is a PwmIO test.
	/// </summary>
	internal class StepWhilePwmIO : StepWhileBase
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
	/// While loop whose condition is a PausePwm test.
	/// </summary>
	internal class StepWhilePausePwm : StepWhileBase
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
	/// While loop whose condition is a Checksum test.
	/// </summary>
	internal class StepWhileChecksum : StepWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalChecksum() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// While loop whose condition is a I2cAck test.
	/// </summary>
	internal class StepWhileI2cAck : StepWhileBase
	{
		protected override StepConditionalBase createConditionStep(string label) {
			return new StepConditionalI2cAck() {
				TruePath = new NameModel(label, Syntax.Location.NO_LOCATION),
			};
		}
	}

	/// <summary>
	/// While loop whose condition is a IoExpExists test.
	/// </summary>
	internal class StepWhileIoExpExists : StepWhileBase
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
	/// While loop whose condition is a ScRx test.
	/// </summary>
	internal class StepWhileScRx : StepWhileBase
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
	/// While loop whose condition is a I2cRx test.
	/// </summary>
	internal class StepWhileI2cRx : StepWhileBase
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
	/// While loop whose condition is a UartRx test.
	/// </summary>
	internal class StepWhileUartRx : StepWhileBase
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
	/// While loop whose condition compares the received IR value with Value.
	/// </summary>
	internal class StepWhileIrRx : StepWhileBase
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
	/// While loop whose condition compares the masked pins of a port.
	/// </summary>
	internal class StepWhilePortMaskValue : StepWhileBase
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
}
