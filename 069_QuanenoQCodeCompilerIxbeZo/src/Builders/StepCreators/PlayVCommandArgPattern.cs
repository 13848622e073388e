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
        private readonly bool _sMode;

        public PlayVCommandArgPattern(bool sMode)
        {
            _sMode = sMode;
        }

		// ICommandArgPattern の実装 --------------------------------
        public override IEnumerable<string> AcceptFormats()
        {
            // Informational only; argument shape is decided by the style computed in the base
            // class.
            var formats = new[]
						{
							"channel, $alias",
							"channel, reg[++]",
						};
            return formats;
        }

        protected override IQCodeStep CreatePlayV(PlayVParamCollector args)
		{
            // Each family of styles maps to one step kind; an unknown style returns null so the
            // command does not match.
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
                default:
                    return null;
            }
			
		}

        private IQCodeStep CreatePlayVR1(PlayVParamCollector visitor)
        {
            var list = visitor.Args;
            var i = 0;

            Operand ch = null;
            // A leading number is taken as the channel and moves the index past it; otherwise the
            // channel is left at the step default.
            if (list[0].Type == PlayParamVisitor.ParamType.Number)
            {
                ch = new Operand(list[0].Number.Value) { Location = list[0].Number.Location };
                i++;
            }

            var a1 = new StepSystemFunctionPlayVR1(_sMode);
            if (ch != null) a1.Channel = ch;
            // Assumes at least one argument remains after the channel.
            if (list[i].Name != null)
            {
                a1.VoiceName = list[i].Name.Text;
                ++i;
            }
            if (i < list.Count)
            {
                var reg = list[i].IdPair;
                // Takes up to two registers for speed; any beyond the second are ignored.
                if (reg.Count >= 1) a1.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(reg[0]);
                if (reg.Count >= 2) a1.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(reg[1]);
            }

            // -1 for start and end means no start or end position was given.
            a1.PlayStart = -1;
            a1.PlayEnd = -1;

            return a1;
        }

        private IQCodeStep CreatePlayVR2(PlayVParamCollector visitor)
        {
            var list = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (list[0].Type == PlayParamVisitor.ParamType.Number)
            {
                ch = new Operand(list[0].Number.Value) { Location = list[0].Number.Location };
                i++;
            }

            var a2 = new StepSystemFunctionPlayVR2(_sMode);
            if (ch != null) a2.Channel = ch;

            // The register tuple is required here; only the speed number after it is optional.
            var reg = list[i].IdPair;
            // Up to four registers are copied in order; extra ones are ignored.
            if (reg.Count >= 1) a2.Op1 = StepCreatorUtil.CreateRegOperand(reg[0]);
            if (reg.Count >= 2) a2.Op2 = StepCreatorUtil.CreateRegOperand(reg[1]);
            if (reg.Count >= 3) a2.Op3 = StepCreatorUtil.CreateRegOperand(reg[2]);
            if (reg.Count >= 4) a2.Op4 = StepCreatorUtil.CreateRegOperand(reg[3]);
            if (list[i].Increment) a2.AutoIncrement = true;
            ++i;
            if (i < list.Count)
            {
                a2.PlaySpeed = list[i].Number.Value;
            }

            a2.PlayStart = -1;
            a2.PlayEnd = -1;

            return a2;
        }

        private IQCodeStep CreatePlayVR3(PlayVParamCollector visitor)
        {
            var list = visitor.Args;
            var i = 0;

            Operand ch = null;
            if (list[0].Type == PlayParamVisitor.ParamType.Number)
            {
                ch = new Operand(list[0].Number.Value) { Location = list[0].Number.Location };
                i++;
            }

            var a3 = new StepSystemFunctionPlayVR3(_sMode);
            if (ch != null) a3.Channel = ch;
            if (i < list.Count)
            {
                var reg = list[i].IdPair;
                if (reg.Count >= 1) a3.Op1 = StepCreatorUtil.CreateRegOperand(reg[0]);
                if (reg.Count >= 2) a3.Op2 = StepCreatorUtil.CreateRegOperand(reg[1]);
                if (reg.Count >= 3) a3.Op3 = StepCreatorUtil.CreateRegOperand(reg[2]);
                if (reg.Count >= 4) a3.Op4 = StepCreatorUtil.CreateRegOperand(reg[3]);
                if (list[i].Increment) a3.AutoIncrement = true;
                ++i;
            }
            if (i < list.Count)
            {
                // The second tuple after the first register group supplies the speed registers.
                var kw = list[i].IdPair;
                if (kw.Count >= 1) a3.PlaySpeedOp1 = StepCreatorUtil.CreateRegOperand(kw[0]);
                if (kw.Count >= 2) a3.PlaySpeedOp2 = StepCreatorUtil.CreateRegOperand(kw[1]);
            }

            a3.PlayStart = -1;
            a3.PlayEnd = -1;

            return a3;
        }

		private IQCodeStep CreatePlayVRaw(PlayVParamCollector visitor)
		{
		    var list = visitor.Args;
		    var i = 0;

		    Operand ch = null;
		    if (list[0].Type == PlayParamVisitor.ParamType.Number)
		    {
		        ch = new Operand(list[0].Number.Value) { Location = list[0].Number.Location };
		        i++;
		    }

            var a = new StepSystemFunctionPlayV(_sMode);
		    if (ch != null) a.Channel = ch;
		    if (list[i].Name != null)
		    {
                // Here the name model itself is stored, not only its text as in the R1 form.
                a.VoiceName = list[i].Name;
		        ++i;
		    }
		    if (i < list.Count)
		    {
                a.Speed = list[i].Number.Value;
		    }

            a.PlayStart = -1;
            a.PlayEnd = -1;

		    return a;
		}
    }
}
