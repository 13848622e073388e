/*
 * Reads assembly source line by line and stops at the first line whose list p= option or .setcpu
 * operand, after ResourceMode's InvertReplace, matches a MaskRomId name case-insensitively. That
 * value is kept in IcBody.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.Assembly.UI.Core
{
	class AsmOptionParser
	{
		readonly Regex listOptionRegex = new Regex(@"^\s*list\s+.*p\s*=\s*(\w+)",
			RegexOptions.IgnoreCase);
		readonly Regex Ca65CpuOptionRegex = new Regex(@"^\s*.setcpu\s+(\w+)",
			RegexOptions.IgnoreCase);

		public AsmOptionParser()
		{
			// IcBody stays -1 when no line yields a known device.
			IcBody = (MaskRomId)(-1);
		}

		public MaskRomId IcBody
		{
			get;
			private set;
		}

		public void Parse(string filename)
		{
			using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				Parse(file);
			}
		}

		public void Parse(Stream stream)
		{
			// The reader is not disposed, so the caller's stream stays open.
			var reader = new StreamReader(stream);
			while (!reader.EndOfStream)
			{
				var line = reader.ReadLine();
				if (ProcessLine(line))
				{
					// 見つかった
					break;
				}
			}
		}

		bool ProcessLine(string line)
		{
			var match = listOptionRegex.Match(line);


			if (match.Success)
			{


				var asm = match.Groups[1].Value;
				asm = ResourceMode.Instance.InvertReplace(asm);

				// A name that is not a MaskRomId falls through, so later lines are still tried.
				if (Enum.TryParse<MaskRomId>(asm, true, out var id))
				{
					IcBody = id;
					return true;
				}
			}

			match = Ca65CpuOptionRegex.Match(line);
			if (match.Success)
			{
				var asm = match.Groups[1].Value;
				asm = ResourceMode.Instance.InvertReplace(asm);
				if (Enum.TryParse<MaskRomId>(asm, true, out var id))
				{
					IcBody = id;

					return true;
				}
			}
			return false;
		}
	}
}
