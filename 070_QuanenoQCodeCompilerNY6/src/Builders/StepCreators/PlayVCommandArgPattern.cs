/*
 * Builds voice-play steps for two argument layouts: a channel with an alias, or a channel with a
 * register tuple that may auto-increment. CreatePlayV receives the collected arguments and picks
 * one of four builders by the argument style. Each builder reads the arguments with a running
 * index: an optional leading plain number is the channel, then a name or tuple, then a speed.
 * Every builder ends by setting both play range ends to -1.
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
	class PlayVCommandArgPattern : PlayVCommandArgPatternBase
	{
		/// <summary>
		/// Handed unchanged to the constructor of each play step built here.
		/// </summary>
		private readonly bool _sMode;

		public PlayVCommandArgPattern(bool sMode)
		{
			_sMode = sMode;
		}

		/// <summary>
		/// Each yielded string describes one accepted argument layout.
		/// </summary>
		public override IEnumerable<string> AcceptFormats()
		{
			yield return "channel, $alias";
			yield return "channel, reg[++]";
		}

		protected override IQCodeStep CreatePlayV(PlayVParamCollector args)
		{
			// Styles are grouped by the builder that reads them. A style not listed falls through
			// to null, so no step is created.
			switch (args.Style)
			{
				case ParamStyle.Raw:
				case ParamStyle.Registers:
				case ParamStyle.Registers2VArg:
				case ParamStyle.RawAndReg:
					return CreatePlayVRaw(args);

				case ParamStyle.Registers2VReg:
				case ParamStyle.Registers3V:
				case ParamStyle.Registers4V:
				case ParamStyle.Registers4VAlt:
					return CreatePlayVR2(args);

				case ParamStyle.RawAndReg4V:
				case ParamStyle.Registers5V:
					return CreatePlayVR1(args);

				case ParamStyle.RawAndReg4V3V:
				case ParamStyle.Registers4V3V:
					return CreatePlayVR3(args);
			}

			return null;
		}

		/// <summary>
		/// Reads an optional channel, then an optional voice name, then a tuple of up to four
		/// entries. Those entries fill PlaySpeedOp1 to PlaySpeedOp4 in IdPair order, with no
		/// reversal.
		/// </summary>
		private IQCodeStep CreatePlayVR1(PlayVParamCollector visitor)
		{
			var p = visitor.Args;
			int index = 0;

			Operand chOp = null;
			if (p[0].Type == PlayParamVisitor.ParamType.SimpleNumber)
			{
				chOp = new Operand(p[0].Number.Value) {Location = p[0].Number.Location};
				index++;
			}

			// create step
			var step = new StepSystemFunctionPlayVR1(_sMode);

			// channel
			if (chOp != null)
				step.Channel = chOp;

			// wav
			if (p[index].Name != null)
			{
				// Stores only the name's text, whereas the raw builder assigns the name value
				// itself.
				step.VoiceName = p[index].Name.Text;
				index++;
			}

			// speed, auto
			if (index < p.Count)
			{
				var list = p[index].IdPair;
				if (list.Count >= 1)
					step.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(list[0]);
				if (list.Count >= 2)
					step.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(list[1]);
				if (list.Count >= 3)
					step.PlaySpeedOp3 = StepCreatorUtil.CreateRegOperand(list[2]);
				if (list.Count >= 4)
					step.PlaySpeedOp4 = StepCreatorUtil.CreateRegOperand(list[3]);
			}

			// reset play range
			step.PlayStart = -1;
			step.PlayEnd = -1;

			return step;
		}

		/// <summary>
		/// A tuple is required right after the optional channel and fills Op1 to Op4. A trailing
		/// argument's number sets a fixed PlaySpeed.
		/// </summary>
		private IQCodeStep CreatePlayVR2(PlayVParamCollector visitor)
		{
			var p = visitor.Args;
			int index = 0;

			Operand chOp = null;
			if (p[0].Type == PlayParamVisitor.ParamType.SimpleNumber)
			{
				chOp = new Operand(p[0].Number.Value) {Location = p[0].Number.Location};
				index++;
			}

			// create step
			var step = new StepSystemFunctionPlayVR2(_sMode);

			// channel
			if (chOp != null)
				step.Channel = chOp;

			// reg
			var tupleList = p[index].IdPair;
			if (tupleList.Count >= 1)
				step.Op1 = StepCreatorUtil.CreateRegOperand(tupleList[0]);
			if (tupleList.Count >= 2)
				step.Op2 = StepCreatorUtil.CreateRegOperand(tupleList[1]);
			if (tupleList.Count >= 3)
				step.Op3 = StepCreatorUtil.CreateRegOperand(tupleList[2]);
			if (tupleList.Count >= 4)
				step.Op4 = StepCreatorUtil.CreateRegOperand(tupleList[3]);
			if (p[index].Increment)
				step.AutoIncrement = true;
			// The index moves past the tuple whether or not it auto-increments, so the next
			// argument is read as the speed.
			index++;

			// speed
			if (index < p.Count)
				step.PlaySpeed = p[index].Number.Value;

			// reset play range
			step.PlayStart = -1;
			step.PlayEnd = -1;

			return step;
		}

		/// <summary>
		/// Both the register tuple and the speed tuple are guarded by count checks. For example,
		/// arguments 1 and a tuple give Channel=1, Op1 to Op4 from the tuple, and no speed
		/// operands.
		/// </summary>
		private IQCodeStep CreatePlayVR3(PlayVParamCollector visitor)
		{
			var p = visitor.Args;
			int index = 0;

			Operand chOp = null;
			if (p[0].Type == PlayParamVisitor.ParamType.SimpleNumber)
			{
				chOp = new Operand(p[0].Number.Value) {Location = p[0].Number.Location};
				index++;
			}

			// create step
			var step = new StepSystemFunctionPlayVR3(_sMode);

			// channel
			if (chOp != null)
				step.Channel = chOp;

			// reg
			if (index < p.Count)
			{
				// Fills Op1 to Op4 in IdPair order, and a trailing increment sets AutoIncrement.
				var tupleList = p[index].IdPair;
				if (tupleList.Count >= 1)
					step.Op1 = StepCreatorUtil.CreateRegOperand(tupleList[0]);
				if (tupleList.Count >= 2)
					step.Op2 = StepCreatorUtil.CreateRegOperand(tupleList[1]);
				if (tupleList.Count >= 3)
					step.Op3 = StepCreatorUtil.CreateRegOperand(tupleList[2]);
				if (tupleList.Count >= 4)
					step.Op4 = StepCreatorUtil.CreateRegOperand(tupleList[3]);
				if (p[index].Increment)
					step.AutoIncrement = true;

				index++;
			}

			// speed
			if (index < p.Count)
			{
				var list = p[index].IdPair;
				if (list.Count >= 1)
					step.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(list[0]);
				if (list.Count >= 2)
					step.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(list[1]);
				if (list.Count >= 3)
					step.PlaySpeedOp3 = StepCreatorUtil.CreateRegOperand(list[2]);
				if (list.Count >= 4)
					step.PlaySpeedOp4 = StepCreatorUtil.CreateRegOperand(list[3]);
			}

			// reset play range
			step.PlayStart = -1;
			step.PlayEnd = -1;

			return step;
		}

		/// <summary>
		/// Reads an optional channel, then an optional voice name, then an optional numeric speed.
		/// </summary>
		private IQCodeStep CreatePlayVRaw(PlayVParamCollector visitor)
		{
			var p = visitor.Args;
			int index = 0;

			Operand chOp = null;
			if (p[0].Type == PlayParamVisitor.ParamType.SimpleNumber)
			{
				chOp = new Operand(p[0].Number.Value) {Location = p[0].Number.Location};
				index++;
			}

			// create step
			var step = new StepSystemFunctionPlayV(_sMode);

			// channel
			if (chOp != null)
				step.Channel = chOp;

			// voice
			if (p[index].Name != null)
			{
				step.VoiceName = p[index].Name;
				index++;
			}

			// speed
			if (index < p.Count)
				step.Speed = p[index].Number.Value;

			// reset play range
			step.PlayStart = -1;
			step.PlayEnd = -1;

			return step;
		}
	}
}
