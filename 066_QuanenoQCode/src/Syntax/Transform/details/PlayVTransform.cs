/*
 * Rewrites PlayV and PlayVS calls into SPIPlay and SPIPlayS calls that address SPI flash directly.
 * The second argument is tried first as an alias, then as a constant voice number, then as a
 * register list. Aliases and numbers are replaced in place by the voice's flash index. Registers
 * cause the whole call to be replaced by an expression that builds the index in the play index
 * variable and then plays it. Calls with no channel are left unchanged.
 */
using System;
using System.Collections.Generic;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime.Tree;
using Quaneno.Core;
using Quaneno.QCode.Syntax.Transform.details;
using System.Text.RegularExpressions;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
	internal class PlayVTransform : SyntaxTransformRule
	{
		private ISymbolBitWidthService symbolWidth;
		private VariableContainer variableContainer;
		private readonly Regex regex_Ch = new Regex("ch(\\d+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private readonly Regex regex_PlayV = new Regex("^playv(s)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private IPlayVTransformSetting voiceSetting;

		public PlayVTransform(IPlayVTransformSetting voiceSetting, ISymbolBitWidthService symbolWidth, VariableContainer variableContainer)
		{
			this.voiceSetting = voiceSetting;
			this.variableContainer = variableContainer;
		    this.symbolWidth = symbolWidth;
		}

		public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
		{
			var name = context.ID().GetText();

			//  PlayV
            Match m;
			// Group 1 succeeds only for the "s" suffix, which selects SPIPlayS.
			if ((m = regex_PlayV.Match(name)).Success)
			{
                var sModeFunctionName = m.Groups[1].Success;

				var channel = SyntaxTreeUtility.GetChannelFromPlayCmd(context);
				if (channel == -1)
					return;

				var playAlias = GetPlayAlias(context);
				if (playAlias != null)
				{
		            ReplacePlayVAlias(context, playAlias, sModeFunctionName);
					return;
				}

				var playConstNumber = GetPlayNumber(context);
				if (playConstNumber != null)
				{
					ReplacePlayVConstNumber(context, playConstNumber, sModeFunctionName);
					return;
				}

				var regList = GetPlayRegList(context);
				if (regList.Count > 0)
				{
					ReplacePlayReg(context, channel, regList, sModeFunctionName);
				}
			}
		}

		private ITerminalNode GetPlayAlias(QCodeParser.Cmd_func_callContext context)
		{
			var args = context.cmd_arg(1);
			var cmd_arg_token = args.cmd_arg_token();

			if (cmd_arg_token == null)
				return null;

			return cmd_arg_token.ALIAS();
		}

		private ITerminalNode GetPlayNumber(QCodeParser.Cmd_func_callContext context)
		{
			var args = context.cmd_arg(1);
			var s = args.signed_number();

			if (s == null)
				return null;

			return s.NUMBER();
		}

		private List<string> GetPlayRegList(QCodeParser.Cmd_func_callContext context)
		{
			var regList = new List<string>();

			var args = context.cmd_arg(1);

			var reg = args.cmd_arg_register();
			if (reg == null)
				return regList;

			var ids = reg.ID();
			foreach (var id in ids)
			{
				regList.Add(id.GetText());
			}
			return regList;
		}


		/// <summary>
		/// One register becomes "v = R + base", where base is the flash index of voice 0. With
		/// several registers, each later register is shifted in by its bit width. For example,
		/// registers A and B, with B 3 bits wide, base 10 and channel 1, give "v = A, v = v
		/// &lt;&lt; 3, v = v + B, v = v + 10, SPIPlay(ch1, v)". The channel is written as "ch" plus
		/// its number, whatever the original spelling.
		/// </summary>
		private void ReplacePlayReg(QCodeParser.Cmd_func_callContext context, int channel, List<string> registerList, bool sMode)
		{
			StringBuilder sb = new StringBuilder();
			var varname = variableContainer.GetVarPlayIndex();

			if (registerList.Count == 1)
			{
				sb.AppendFormat("{0} = {1} + {2}", varname, registerList[0], voiceSetting.GetSpiFlashIndexByVoiceIndex(0));
			}
			else if (registerList.Count >= 2)
			{
				sb.AppendFormat("{0} = {1}", varname, registerList[0]);

				for (int i = 1; i < registerList.Count; i++)
				{
					sb.AppendFormat(", {0} = {0} << {1}", varname, symbolWidth.BitWidthOfSymbol(registerList[i]));
					sb.AppendFormat(", {0} = {0} + {1}", varname, registerList[i]);
				}
				sb.AppendFormat(", {0} = {0} + {1}", varname, voiceSetting.GetSpiFlashIndexByVoiceIndex(0));
			}
			else
			{
				return;
			}

			sb.AppendFormat(", SPIPlay{0}(ch{1}, {2})", sMode ? "S" : "", channel, varname);
			Rewriter.Replace(context.Start, context.Stop, sb.ToString());
		}

		/// <summary>
		/// Only the alias token and the command name are replaced; the channel argument and
		/// punctuation stay.
		/// </summary>
		private void ReplacePlayVAlias(QCodeParser.Cmd_func_callContext context, ITerminalNode alias, bool sMode)
		{
			var voiceIndex = voiceSetting.GetVoiceIndexByName(alias.GetText());
			var playSymbolIndex = voiceSetting.GetSpiFlashIndexByVoiceIndex(voiceIndex);
			Rewriter.Replace(alias.Symbol, playSymbolIndex);

			var funcname = string.Format("SPIPlay{0}", sMode ? "S" : "");
            Rewriter.Replace(context.ID().Symbol, funcname);
		}

		private void ReplacePlayVConstNumber(QCodeParser.Cmd_func_callContext context, ITerminalNode numberToken, bool sMode)
		{
			int voiceIndex;
			// Number text that does not parse as an int leaves the call unchanged.
			if (!int.TryParse(numberToken.GetText(), out voiceIndex))
			{
				return;
			}
			var playSymbolIndex = voiceSetting.GetSpiFlashIndexByVoiceIndex(voiceIndex);

			// For example, if voice 2 maps to flash index 7, "PlayV(ch1, 2)" becomes "SPIPlay(ch1,
			// 7)".
			Rewriter.Replace(numberToken.Symbol, playSymbolIndex);

			var funcname = string.Format("SPIPlay{0}", sMode ? "S" : "");
			Rewriter.Replace(context.ID().Symbol, funcname);

		}


	}
}
