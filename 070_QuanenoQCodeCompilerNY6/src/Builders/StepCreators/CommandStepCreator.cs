/*
 * Turns parsed command statements into compiled step objects. Each class implements
 * ICommandStepCreator, and its CreateStep reads the command's argument expressions and fills the
 * matching step. Several creators gather operands with a visitor or from a tuple and then reverse
 * them, so the step's first operand is the last one collected. Time arguments are normalized:
 * debounce times to microseconds and delays to milliseconds, with plain numbers scaled by
 * 1,000,000 or 1000. The sMode flag given to some creators is passed unchanged into the step
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
	class SpiPlayCreator : ICommandStepCreator
	{
		/// <summary>
		/// Fixed at construction and handed to every StepSystemFunctionSpiPlay this creator builds.
		/// </summary>
		private readonly bool _sMode;

		public SpiPlayCreator(bool sMode)
		{
			_sMode = sMode;
		}

		/// <summary>
		/// The first expression must be a primitive, and its number becomes the song index. An
		/// optional second primitive becomes the pin operand. Any further expressions are ignored.
		/// </summary>
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var list = node.Expressions.ToList();

			// create operand
			Operand op1 = StepCreatorUtil.CreateOperand(list[0] as PrimitiveExpression);

			// create step
			var step = new StepSystemFunctionSpiPlay(_sMode);

			// index
			step.SongIndex = op1.NumberValue;

			// pin
			if (list.Count > 1)
			{
				var p2 = list[1] as PrimitiveExpression;

				step.PinOp = StepCreatorUtil.CreateOperand(p2);
			}

			return step;
		}
	}

	class SpiPlayRegCreator : ICommandStepCreator
	{
		private readonly bool _sMode;

		public SpiPlayRegCreator(bool sMode)
		{
			_sMode = sMode;
		}

		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			// create step
			var step = new StepSystemFunctionSpiPlayR(_sMode);

			var listArg = node.Expressions.ToList();
			var visitor = new PrimitiveOperandVisitor();
			// The visitor gathers the operands found inside the first argument in the order it
			// meets them.
			listArg[0].Accept(visitor);
			// conver operands to reverse order!!
			var list = visitor.Operands;
			// Reversal puts the last collected operand first: if the visitor yields a, b, c, then
			// Op1=c, Op2=b, Op3=a. Only the first four after reversal are used, and any extra are
			// ignored.
			list.Reverse();
			if (list.Count >= 1)
				step.Op1 = list[0];
			if (list.Count >= 2)
				step.Op2 = list[1];
			if (list.Count >= 3)
				step.Op3 = list[2];
			if (list.Count >= 4)
				step.Op4 = list[3];

			// Only an increment operator wrapping the first argument sets Increment. Any other
			// unary operator leaves it unset.
			if (listArg[0] is UnaryOperatorExpression && ((UnaryOperatorExpression) listArg[0]).Id == OperatorId.Increment)
				step.Increment = true;

			// pin
			if (listArg.Count > 1)
			{
				var p2 = listArg[1] as PrimitiveExpression;

				step.PinOp = StepCreatorUtil.CreateOperand(p2);
			}
			return step;
		}
	}

	/// <summary>
	/// Uses the same reversed operand collection as the register play form, but hands every
	/// collected operand to the step, with no count limit here.
	/// </summary>
	class SpiReadIndexCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var step = new StepSystemFunctionSpiReadIndex();

			var listArg = node.Expressions.ToList();
			var visitor = new PrimitiveOperandVisitor();
			listArg[0].Accept(visitor);
			// conver operands to reverse order!!
			var list = visitor.Operands;
			list.Reverse();
			step.AddOperands(list);

			return step;
		}
	}

	/// <summary>
	/// Reads the command's Parameter rather than its expression list, and only primitive
	/// expressions count. The first two become the mode and plus items, each keeping its token text
	/// and location. A missing item stays null, and the pair carries the parameter's location.
	/// </summary>
	class BgCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var ptr = node.Parameter;
			BgSpecItem mode = null;
			BgSpecItem plus = null;
			var list = ptr.Expressions.OfType<PrimitiveExpression>().ToList();
			if (list.Count >= 1)
			{
				var mode0 = list[0].InnerToken;
				mode = new BgSpecItem(mode0.Location, mode0.ToString());
			}
			if (list.Count >= 2)
			{
				var plus0 = list[1].InnerToken;
				plus = new BgSpecItem(plus0.Location, plus0.ToString());
			}
			return new StepSystemFunctionBackground(new BgSpecPair(ptr.Location, mode, plus));
		}
	}

	class ChModeCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var visitor = new PrimitiveOperandVisitor();
			node.Parameter.Accept(visitor);

			var step = new StepSystemFunctionChMode();
			// Only the first collected operand's number and location are copied into a new
			// operand. Any further operands are ignored.
			step.Chno = new Operand(visitor.Operands[0].NumberValue) { Location = visitor.Operands[0].Location };
			return step;
		}
	}

	/// <summary>
	/// Generic over the step type so one creator serves any debounce step. The first primitive in
	/// the parameter is converted to microseconds.
	/// </summary>
	class DebounceTimeCreator<T> : ICommandStepCreator
		where T : IStepDebounceTime, IQCodeStep, new()
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var step = new T();
			var token = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
			// A time token supplies its own microsecond value. A float is multiplied by 1e6 and
			// truncated toward zero, so 0.5 gives 500000. An integer is multiplied by 1000000, so
			// 2 gives 2000000.
			if (token is ITimeToken)
			{
				step.Time = (int)((ITimeToken)token).TimeInUs;
			}
			else if (token is FloatNumberToken)
			{
				var value = ((FloatNumberToken) token).ValueNumber;
				step.Time = (int)(value*1e6);
			}
			else if (token is NumberToken)
			{
				var value = ((NumberToken) token).Value;
				step.Time = value*1000000;
			}
			else
			{
				// Any other token kind yields null rather than a step with a default time.
				return null;
			}
			return step;
		}
	}

	class DelayCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var param = new ParamVisitor();
			node.Parameter.Accept(param);

			var step = new StepSystemFunctionDelay();
			step.Time = param.Value;
			return step;
		}

		/// <summary>
		/// Walks every token in the parameter, and each recognized token overwrites Value, so the
		/// last time or number token wins. Unrecognized tokens leave Value unchanged, which is 0 if
		/// nothing matched.
		/// </summary>
		private class ParamVisitor : QCodeSyntaxWalker
		{
			public int Value;

			public override void AcceptToken(IToken token)
			{
				if (token is ITimeToken)
				{
					// Milliseconds are rounded half away from zero, so a 2.5 ms time gives 3.
					Value = (int)Math.Round(((ITimeToken)token).TimeInMs, MidpointRounding.AwayFromZero);
					return;
				}
				if (token is FloatNumberToken)
				{
					// A float counts as seconds: 0.25 gives 250 ms, and a midpoint rounds away
					// from zero.
					Value = (int)Math.Round(((FloatNumberToken) token).ValueNumber*1000, MidpointRounding.AwayFromZero);
					return;
				}
				if (token is INumberToken)
				{
					// An integer counts as whole seconds, so 3 gives 3000 ms.
					Value = ((INumberToken) token).Value*1000;
				}
			}
		}
	}

	class DelayRCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			// Unlike the register play forms, operands keep the order the visitor returns, with no
			// reversal.
			var param = new RegTupleVisitor();
			node.Parameter.Accept(param);

			var step = new StepSystemFunctionDelayRegister();
			if (param.Operands.Count >= 1)
				step.Op1 = param.Operands[0];
			if (param.Operands.Count >= 2)
				step.Op2 = param.Operands[1];
			if (param.Operands.Count >= 3)
				step.Op3 = param.Operands[2];
			// Four or more operands reject the command with null instead of building a truncated
			// step.
			if (param.Operands.Count >= 4)
				// maxcount 3.
				return null;

			return step;
		}
	}

	/// <summary>
	/// A single primitive gives one instrument operand, and a tuple gives one operand per element,
	/// reversed from its listed order. Any other expression kind leaves the list empty.
	/// </summary>
	class DrumNoteOffCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var arg1 = node.Parameter.Expressions.First();
			var step = new StepSystemFunctionDrumNoteOff();
			if (arg1 is PrimitiveExpression)
			{
				step.InstrumentOperands.Add(Utility.ConvertToOperand(arg1 as PrimitiveExpression));
			}
			else if (arg1 is RegTupleExpression)
			{
				step.InstrumentOperands.AddRange(((RegTupleExpression) arg1).Expressions.Reverse().Select(o => Utility.ConvertToOperand(o)));
			}
			return step;
		}
	}

	/// <summary>
	/// Expects at least two arguments, instrument and velocity, each either a primitive or a tuple.
	/// A third argument is the channel.
	/// </summary>
	class DrumNoteOnCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var list = node.Expressions.ToList();
			var step = new StepSystemFunctionDrumNoteOn();

			// inst
			if (list[0] is PrimitiveExpression)
			{
				step.InstrumentOperands.Add(Utility.ConvertToOperand(list[0] as PrimitiveExpression));
			}
			else if (list[0] is RegTupleExpression)
			{
				// Unlike the note-off form, non-primitive tuple members are filtered out before
				// reversing.
				step.InstrumentOperands.AddRange(((RegTupleExpression) list[0]).Expressions.OfType<PrimitiveExpression>().Reverse().Select(o => Utility.ConvertToOperand(o)));
			}

			// velocity
			if (list[1] is PrimitiveExpression)
			{
				step.VelocityOperands.Add(Utility.ConvertToOperand(list[1] as PrimitiveExpression));
			}
			else if (list[1] is RegTupleExpression)
			{
				step.VelocityOperands.AddRange(((RegTupleExpression) list[1]).Expressions.OfType<PrimitiveExpression>().Reverse().Select(o => Utility.ConvertToOperand(o)));
			}

			// channel
			if (list.Count >= 3)
			{
				// The cast requires the third argument to be primitive. A token that is not a
				// NumberToken leaves Channel unset.
				var ch = ((PrimitiveExpression) list[2]).InnerToken as NumberToken;
				if (ch != null)
				{
					step.Channel = new Operand(ch.Value) { Location = ch.Location };
				}
			}

			return step;
		}
	}

	/// <summary>
	/// The first parameter must be a primitive number token, and its value and location become the
	/// channel operand.
	/// </summary>
	class InstNoteOffChannelCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var arg1 = node.Parameter.Expressions.First();
			var tok = ((PrimitiveExpression) arg1).InnerToken as INumberToken;
			var step = new StepSystemFunctionInstNoteOff();
			step.Channel = new Operand(tok.Value){Location = tok.Location};
			return step;
		}
	}

	class InstNoteOffNoteCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var arg1 = node.Parameter.Expressions.First();
			var tok = ((PrimitiveExpression) arg1).InnerToken as IToken;
			var step = new StepSystemFunctionInstNoteOff();
			// Keeps the note as the token's original source text, not a parsed value.
			step.Note = tok.OriginalText;
			return step;
		}
	}

	/// <summary>
	/// Arguments are instrument, note and velocity, in that order. Instrument and velocity each
	/// accept a primitive or a tuple, and a tuple's elements are reversed.
	/// </summary>
	class InstNoteOnCreator : ICommandStepCreator
	{
		public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
		{
			var list = node.Expressions.ToList();
			var step = new StepSystemFunctionInstNoteOn();

			// inst
			if (list[0] is PrimitiveExpression)
			{
				step.InstrumentOperands.Add(Utility.ConvertToOperand(list[0] as PrimitiveExpression));
			}
			else if (list[0] is RegTupleExpression)
			{
				step.InstrumentOperands.AddRange(((RegTupleExpression) list[0]).Expressions.Reverse().Select(o => Utility.ConvertToOperand(o)));
			}

			// note
			step.Note = (((PrimitiveExpression)list[1]).InnerToken as Token).OriginalText;

			// velocity
			if (list[2] is PrimitiveExpression)
			{
				step.VelocityOperands.Add(Utility.ConvertToOperand(list[2] as PrimitiveExpression));
			}
			else if (list[2] is RegTupleExpression)
			{
				step.VelocityOperands.AddRange(((RegTupleExpression) list[2]).Expressions.Reverse().Select(o => Utility.ConvertToOperand(o)));
			}

			return step;
		}
	}
}
