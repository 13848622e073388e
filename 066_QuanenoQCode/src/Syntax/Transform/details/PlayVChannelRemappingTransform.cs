/*
 * Renumbers channels in voice and MIDI commands using a map from old to new numbers. For calls
 * with arguments whose name is in the allowed list, regardless of case, a first argument of
 * digits, optionally prefixed "ch", is rewritten to "ch" plus the new number. For calls without
 * arguments, names such as StopV3 or @voice3 have their trailing number remapped and keep their
 * prefix. Numbers missing from the map are left unchanged.
 */
using System;
using System.Collections.Generic;
using Antlr4.Runtime.Misc;
using System.Text.RegularExpressions;
using Quaneno.QCode.Syntax.Parser;
using Quaneno.Core;

namespace Quaneno.QCode.Syntax.Transform.details
{
	internal class PlayVChannelRemappingTransform : SyntaxTransformRule
	{
		private readonly Dictionary<int, int> map;
		private string[] allowCmds = new[]
			{
				"playv", "playvs",
				"stopv", "pausev", "resumev", "waitvn",
				"playm", "playms",
				"stopm", "pausem", "resumem", "waitmn"
			};
		/// <summary>
		/// Matches "2", "ch2" or "CH2". With map {2→5} any of them becomes "ch5", always with a
		/// lowercase prefix.
		/// </summary>
		private Regex reCh = new Regex("^(ch)?(\\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		/// <summary>
		/// For example "StopV1" with map {1→4} becomes "StopV4"; the prefix keeps its original
		/// casing.
		/// </summary>
		private Regex reSimpleCmd =
			new Regex("^(@voice|@pausev|pausev|stopv|resumev|waitvn)(\\d+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		public PlayVChannelRemappingTransform(Dictionary<int, int> map)
		{
			this.map = map;
		}

		public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
		{
			var args = context.cmd_arg();

			if (args == null || args.Length == 0)
			{
				CheckAndReplaceSimpleCmd(context);
			}
			else
			{
				CheckAndReplaceCmdWithArgument(context, args);
			}
		}

		private void CheckAndReplaceCmdWithArgument(QCodeParser.Cmd_func_callContext context,
			QCodeParser.Cmd_argContext[] args)
		{
			var name = context.ID().GetText();
			var argText = args[0].GetText();

			if (IsCommandNeedChange(name))
			{
				CheckChannelArg(args[0]);
			}
		}

		private void CheckAndReplaceSimpleCmd(QCodeParser.Cmd_func_callContext context)
		{
			var name = context.ID().GetText();
			var sCmd = reSimpleCmd.Match(name);
			int vi;
			if (sCmd.Success && int.TryParse(sCmd.Groups[2].Value, out vi))
			{
				int newV;
				if (map.TryGetValue(vi, out newV))
				{
					Rewriter.Replace(context.Start, context.Stop, string.Format("{0}{1}", sCmd.Groups[1].Value, newV));
				}
			}
		}

		private void CheckChannelArg(QCodeParser.Cmd_argContext context)
		{
			var chMatch = reCh.Match(context.GetText());
			int c;
			if (chMatch.Success && int.TryParse(chMatch.Groups[2].Value, out c))
			{
				int newCh;
				if (map.TryGetValue(c, out newCh))
				{
					Rewriter.Replace(context.Start, context.Stop, string.Format("ch{0}", newCh));
				}
			}
		}

		private bool IsCommandNeedChange(string cmdName)
		{
			// Lowercased so the comparison matches the all-lowercase list.
			cmdName = cmdName.ToLower();
			return Array.IndexOf(allowCmds, cmdName) >= 0;
		}
	}
}
