/*
 * Turns a parsed PlayV argument set into one of four system-function step types, chosen by the
 * parameter style that the base class has already worked out. Each builder reads the argument list
 * from left to right with an index. A leading number becomes the channel and is skipped, then
 * comes a voice name or register tuple, then an optional speed. Every builder passes the sMode
 * flag given to the constructor into the step and sets PlayStart and PlayEnd to -1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    // このクラスは、プレイVのコマンド引数のパターンマッチングに使用します。
    class PlayVCommandArgPattern : PlayVCommandArgPatternBase
    {
        /// <summary>
        /// Fixed per instance and handed to each step constructor below.
        /// </summary>
        private readonly bool _sMode;

        public PlayVCommandArgPattern(bool sMode)
        {
            _sMode = sMode;
        }

		// ICommandArgPattern の実装 --------------------------------
        public override IEnumerable<string> AcceptFormats()
        {
            // Only two shapes are listed here, although CreatePlayV handles twelve style values.
            var formats = new[]
						{
							"channel, $alias",
							"channel, reg[++]",
						};
            return formats;
        }

        protected override IQCodeStep CreatePlayV(PlayVParamCollector args)
		{
            switch (args.Style)
            {
                case ParamStyle.RAWs:
                case ParamStyle.RAWp:
                case ParamStyle.RAWse:
                case ParamStyle.RAWseLx:
                    return CreatePlayVRaw(args);
                case ParamStyle.R2s:
                case ParamStyle.R2p:
                case ParamStyle.R2se:
                case ParamStyle.R2seLx:
                    return CreatePlayVR2(args);
                case ParamStyle.R1s:
                case ParamStyle.R1seLx:
                    return CreatePlayVR1(args);
                case ParamStyle.R3s:
                case ParamStyle.R3seLx:
                    return CreatePlayVR3(args);
                // Styles not listed above produce no step.
                default:
                    return null;
            }
			
		}

        private IQCodeStep CreatePlayVR1(PlayVParamCollector visitor)
        {
            var args = visitor.Args;
            var i = 0;

            Operand ch = null;
            // A number in the first slot is taken as the channel; otherwise the channel stays
            // unset and reading starts at index 0.
            if (args[0].Type == PlayParamVisitor.ParamType.Number)
            {
                ch = new Operand(args[0].Number.Value) { Location = args[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVR1(_sMode);
            if (ch != null) step.Channel = ch;
            if (args[i].Name != null)
            {
                // The voice name is stored as text here, while the raw builder stores the name
                // object itself.
                step.VoiceName = args[i].Name.Text;
                ++i;
            }
            if (i < args.Count)
            {
                // Only the first two registers are used as play-speed operands; for example, a
                // three-register tuple sets PlaySpeedOp1 and PlaySpeedOp2 and ignores the third.
                var reg = args[i].IdPair;
                if (reg.Count >= 1) step.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(reg[0]);
                if (reg.Count >= 2) step.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(reg[1]);
            }

            step.PlayStart = -1;
            step.PlayEnd = -1;

            return step;
        }

        private IQCodeStep CreatePlayVR2(PlayVParamCollector visitor)
        {
            var args = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (args[0].Type == PlayParamVisitor.ParamType.Number)
            {
                ch = new Operand(args[0].Number.Value) { Location = args[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVR2(_sMode);
            if (ch != null) step.Channel = ch;

            // R2 styles always read a register tuple at this position. Up to four registers fill
            // Op1 to Op4 in written order, and any further ones are ignored.
            var reg = args[i].IdPair;
            if (reg.Count >= 1) step.Op1 = StepCreatorUtil.CreateRegOperand(reg[0]);
            if (reg.Count >= 2) step.Op2 = StepCreatorUtil.CreateRegOperand(reg[1]);
            if (reg.Count >= 3) step.Op3 = StepCreatorUtil.CreateRegOperand(reg[2]);
            if (reg.Count >= 4) step.Op4 = StepCreatorUtil.CreateRegOperand(reg[3]);
            // A '++' prefix on the tuple turns on auto increment.
            if (args[i].Increment) step.AutoIncrement = true;
            ++i;
            if (i < args.Count)
            {
                // The argument after the tuple is read as a numeric play speed, not as registers
                // as in R3.
                step.PlaySpeed = args[i].Number.Value;
            }

            step.PlayStart = -1;
            step.PlayEnd = -1;

            return step;
        }

        private IQCodeStep CreatePlayVR3(PlayVParamCollector visitor)
        {
            var args = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (args[0].Type == PlayParamVisitor.ParamType.Number)
            {
                ch = new Operand(args[0].Number.Value) { Location = args[0].Number.Location };
                i++;
            }

            var step = new StepSystemFunctionPlayVR3(_sMode);
            if (ch != null) step.Channel = ch;
            // R3 reads up to four registers like R2, then an optional register pair as play-speed
            // operands like R1.
            if (i < args.Count)
            {
                var reg = args[i].IdPair;
                if (reg.Count >= 1) step.Op1 = StepCreatorUtil.CreateRegOperand(reg[0]);
                if (reg.Count >= 2) step.Op2 = StepCreatorUtil.CreateRegOperand(reg[1]);
                if (reg.Count >= 3) step.Op3 = StepCreatorUtil.CreateRegOperand(reg[2]);
                if (reg.Count >= 4) step.Op4 = StepCreatorUtil.CreateRegOperand(reg[3]);
                if (args[i].Increment) step.AutoIncrement = true;
                ++i;
            }
            if (i < args.Count)
            {
                var kw = args[i].IdPair;
                if (kw.Count >= 1) step.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(kw[0]);
                if (kw.Count >= 2) step.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(kw[1]);
            }

            step.PlayStart = -1;
            step.PlayEnd = -1;

            return step;
        }

		private IQCodeStep CreatePlayVRaw(PlayVParamCollector visitor)
		{
		    var args = visitor.Args;
		    var i = 0;

		    Operand ch = null;
		    if (args[0].Type == PlayParamVisitor.ParamType.Number)
		    {
		        ch = new Operand(args[0].Number.Value) { Location = args[0].Number.Location };
		        i++;
		    }

            var step = new StepSystemFunctionPlayV(_sMode);
		    if (ch != null) step.Channel = ch;
		    // Same layout as R1, but the speed that follows is a literal number rather than
		    // register operands.
		    if (args[i].Name != null)
		    {
                step.VoiceName = args[i].Name;
		        ++i;
		    }
		    if (i < args.Count)
		    {
                step.Speed = args[i].Number.Value;
		    }

            step.PlayStart = -1;
            step.PlayEnd = -1;

		    return step;
		}
    }
}
