/*
 * Rewrites PlayM and PlayMS command calls into SPIPlay and SPIPlayS calls. EnterCmd_func_call
 * matches the command name regardless of case and hands the call to ReplacePlayM. ReplacePlayM
 * acts only on calls with a channel token followed by one target. An alias target is swapped in
 * place for its SPI flash index. A register target makes the whole call be replaced by a
 * comma-separated expression. That expression builds a play index from the registers and the flash
 * offset, then plays it.
 */
using System;
using System.Text;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime.Tree;
using Quaneno.Core;

namespace Quaneno.QCode.Syntax.Transform.details
{
	internal class PlayMToSpiPlayTransform2 : SyntaxTransformRule
	{
		private IMidiTransformSetting midiSetting;
		private ISymbolBitWidthService symbolWidth;
		private VariableContainer variableContainer;

		public PlayMToSpiPlayTransform2(IMidiTransformSetting midiSetting, ISymbolBitWidthService symbolWidth,
			VariableContainer variableContainer)
		{
			this.midiSetting = midiSetting;
			this.symbolWidth = symbolWidth;
			this.variableContainer = variableContainer;
		}

		public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
		{
			var id = context.ID().GetText();

			if (id.Equals("PlayM", StringComparison.OrdinalIgnoreCase))
			{
				ReplacePlayM(context, false);
				return;
			}

			if (id.Equals("PlayMS", StringComparison.OrdinalIgnoreCase))
				ReplacePlayM(context, true);
		}

		private void ReplacePlayM(QCodeParser.Cmd_func_callContext context, bool sMode)
		{
			var args = context.cmd_arg();

			string channel = midiSetting.PlayM_DefaultChannel;
			QCodeParser.Cmd_argContext playTarget;

			// Only calls with exactly two arguments whose first is a channel token go on; any
			// other shape returns here and the call is left as written.
			if (args.Length == 2 && args[0].cmd_arg_token()?.CH() != null)
			{
				// The channel is kept as the argument's source text, so it is passed through to
				// the generated call unchanged.
				channel = args[0].GetText();
				playTarget = args[1];
			}
			else
			{
				return;
			}

			//  Replace for alias
			if (playTarget.cmd_arg_token() != null && playTarget.cmd_arg_token().ALIAS() != null)
			{
				ReplacePlayMAlias(context, sMode, playTarget);
				return;
			}


			//  Replace for register

			if (playTarget.cmd_arg_register() != null)
			{
				ReplacePlayMReg(context, sMode, playTarget.cmd_arg_register(), channel);
				return;
			}
		}

		private void ReplacePlayMAlias(QCodeParser.Cmd_func_callContext context, bool sMode,
			QCodeParser.Cmd_argContext playTarget)
		{
			var aliasToken = playTarget.cmd_arg_token().ALIAS();
			var index = midiSetting.GetSpiFlashIndexByMidiName(aliasToken.GetText());
			// Only two tokens change: the alias becomes its flash index and the command name
			// becomes the SPI function. The channel argument and the punctuation stay as they
			// were.
			Rewriter.Replace(aliasToken.Symbol, index.ToString());
			if (sMode)
				Rewriter.Replace(context.ID().Symbol, "SPIPlayS");
			else
				Rewriter.Replace(context.ID().Symbol, "SPIPlay");
		}

		private void ReplacePlayMReg(QCodeParser.Cmd_func_callContext context, bool sMode,
			QCodeParser.Cmd_arg_registerContext playTarget, string channelStr)
		{
			var functionName = "SPIPlay";
			if (sMode) functionName = "SPIPlayS";


			StringBuilder sb = new StringBuilder();


			var regList = playTarget.ID();
			// Flash index of MIDI index 0; it is the base added to the register value so that
			// register value 0 plays the first MIDI entry.
			int startOffset = midiSetting.GetSpiFlashIndexByMidiIndex(0);

			// With a zero base and one register, no temporary is needed; for example, register R1
			// on channel CH1 gives "SPIPlay(CH1, R1)".
			if (startOffset == 0 && regList.Length == 1)
			{
				sb.AppendFormat("{0}({1}, {2})", functionName, channelStr, regList[0].GetText());
			}
			else if (regList.Length == 1)
			{
				var indexVariableName = variableContainer.GetVarPlayIndex();
				sb.AppendFormat("{0} = {1} + {2}", indexVariableName, regList[0].GetText(), startOffset);
				sb.AppendFormat(", {0}({1}, {2})", functionName, channelStr, indexVariableName);
			}
			else if (regList.Length >= 2)
			{
				var indexVariableName = variableContainer.GetVarPlayIndex();
				sb.AppendFormat("{0} = {1}", indexVariableName, regList[0].GetText());

				// Each later register shifts the running value left by its bit width before being
				// added. For registers A and B, with B 4 bits wide and base 10, this gives "v = A,
				// v = v << 4, v = v + B, v = v + 10, SPIPlay(ch, v)", so A lands in the high bits.
				for (int i = 1; i < regList.Length; i++)
				{
					sb.AppendFormat(", {0} = {0} << {1}", indexVariableName,
						symbolWidth.BitWidthOfSymbol(regList[i].GetText()));
					sb.AppendFormat(", {0} = {0} + {1}", indexVariableName, regList[i].GetText());
				}

				sb.AppendFormat(", {0} = {0} + {1}", indexVariableName, startOffset);
				sb.AppendFormat(", {0}({1}, {2})", functionName, channelStr, indexVariableName);
			}
			else
			{
				return;
			}


			// The whole call, from its first to its last token, is replaced by the generated
			// expression.
			Rewriter.Replace(context.Start, context.Stop, sb.ToString());
		}
	}
}
