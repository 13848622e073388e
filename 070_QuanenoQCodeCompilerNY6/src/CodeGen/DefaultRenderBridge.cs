using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
	/// <summary>
	/// Default render bridge implementation.
	/// </summary>
	internal class DefaultRenderBridge : IRenderBridge
	{
		BuildEnvironment context;
		TextWriter output;
		string workDir = "";
		bool genRes = true;

		List<string> resources = new List<string>();

		/// <summary>
		/// Gets the listof the generated resource sessions.
		/// </summary>
		public List<string> GeneratedResources
		{
			get { return this.resources; }
		}

		/// <summary>
		/// Matches any run of spaces and tabs, so each run collapses to a single tab; for example
		/// "A  \t B" becomes "A\tB".
		/// </summary>
		static Regex stripSpace = new Regex(@"[\t ]+");

		/// <summary>
		/// Initializes a new instance of the renderbridge.
		/// </summary>
		/// <param name="context">The build environment.</param>
		/// <param name="output">The target output.</param>
		public DefaultRenderBridge(BuildEnvironment context,TextWriter output)
		{
			this.output = output;
			this.context = context;
			// The directory and resource flag are read once here, so later changes to the build
			// environment are not seen by this bridge.
			this.workDir = context.TargetDirectory;
			this.genRes = context.GenerateResources;
		}

		/// <summary>
		/// Do output a directive.
		/// </summary>
		/// <param name="directive">directive</param>
		public void OutputDirective(string directive)
		{
			this.outputTextRaw(directive);
		}

		/// <summary>
		/// Include the filie.
		/// </summary>
		/// <param name="path"></param>
		public void IncludeFile(string path)
		{
			this.OutputDirective("#include \"" + path + "\"");
		}

		/// <summary>
		/// Output the WAVE data.
		/// </summary>
		/// <param name="path"></param>
		public void IncludeData(string path)
		{
			this.OutputDirective("#includata \"" + path + "\"");
		}

		/// <summary>
		/// output an alias code.
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public void OutputAlias(string key, object value)
		{
			// The key is upper-cased and the value goes through the same formatting as command
			// operands, so an int value 26 is written as "KEY\tEQU\t0x1A".
			this.output.WriteLine(key.ToUpperInvariant() + "\tEQU\t" + convertParams(value));
		}

		/// <summary>
		/// output an alias code.
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		/// <param name="comment">Comment</param>
		public void OutputAlias(string key, object value, string comment)
		{
			this.output.WriteLine(key.ToUpperInvariant() + "\tEQU\t" + convertParams(value) + "\t; " + comment);
		}

		/// <summary>
		/// Output a command.
		/// </summary>
		/// <param name="name"></param>
		public void OutputCommand(string name)
		{
			// This overload writes no operands; convertParams is not reached, so it does not need
			// the non-empty parameter rule.
			this.outputText(name.ToUpperInvariant());
		}

		/// <summary>
		/// Output a command.
		/// </summary>
		/// <param name="name">command</param>
		/// <param name="param">params</param>
		public void OutputCommand(string name, params object[] param)
		{
			// The params array needs at least one element, because convertParams cuts the leading
			// comma with Substring(1) and that throws on an empty string.
			outputText(name.ToUpperInvariant() + " " + convertParams(param));
		}

		/// <summary>
		/// Output a command with the comment.
		/// </summary>
		/// <param name="comment">comment</param>
		/// <param name="name">command</param>
		public void OutputCommandWithComment(string comment, string name)
		{
			this.outputText(name.ToUpperInvariant() + "\t; " + comment);
		}

		/// <summary>
		/// Output a command with the parameter.
		/// </summary>
		/// <param name="comment">comment</param>
		/// <param name="name">command</param>
		/// <param name="param">params</param>
		public void OutputCommandWithComment(string comment, string name, params Object[] param)
		{
			outputText(name.ToUpperInvariant() + " " + convertParams(param) + "\t; " + comment);
		}

		/// <summary>
		/// output a label.
		/// </summary>
		/// <param name="label">label</param>
		public void OutputLabel(string label)
		{
			this.output.WriteLine(label.Trim().ToUpperInvariant() + ":");
		}

		/// <summary>
		/// Ouptut a comment code.
		/// </summary>
		/// <param name="comment">comment</param>
		public void OutputComment(string comment)
		{
			// Each line of a multi-line comment gets its own "; " prefix, so no comment text
			// reaches the assembler without a comment marker.
			if (comment.IndexOf('\n') != -1)
			{
				foreach (string cc in comment.Split('\n'))
				{
					this.outputNonIndent("; " + cc);
				}
			}
			else
			{
				outputNonIndent("; " + comment);
			}
			
		}

		/// <summary>
		/// Output a large block comment.
		/// </summary>
		/// <param name="comment"></param>
		public void OutputBlockComment(string comment)
		{
			// The block is a blank line, a rule, the comment and a rule; a single-line comment
			// therefore takes exactly four output lines.
			OutputBlankLine();

			outputNonIndent("; -------------------------------------------------------------");
			if (comment.IndexOf('\n') != -1)
			{
				foreach (string cc in comment.Split('\n'))
				{
					outputNonIndent("; " + cc);
				}
			}
			else
			{
				outputNonIndent("; " + comment);
			}
			outputNonIndent("; -------------------------------------------------------------");
		}

		/// <summary>
		/// Output the blank line.
		/// </summary>
		public void OutputBlankLine()
		{
			this.output.WriteLine("");
		}

		/// <summary>
		/// Output the text without modifing.
		/// </summary>
		/// <param name="text"></param>
		public void Output(string text)
		{
			// Null or empty text writes nothing, not even a blank line.
			if (string.IsNullOrEmpty(text))
				return;
			this.output.WriteLine(text);
		}

		/// <summary>
		/// Output the text code.
		/// </summary>
		/// <param name="t">code text</param>
		void outputText(string t)
		{
			string str = t.Trim();
			string comment = "";
			string[] coms;
			StringBuilder sb;
			// The split uses the first ';', so everything after it, including any later ';', stays
			// in the trailing comment.
			if (str.LastIndexOf(';') != -1)
			{

				int ind = str.IndexOf(';');
				comment = str.Substring(ind);
				str = str.Substring(0, ind);
			}
			str = str.Trim();
			if (string.IsNullOrEmpty(str) && string.IsNullOrEmpty(comment))
			{
				this.output.WriteLine("");
				return;
			}
			// A line made only of a comment is still indented by one tab so it lines up with
			// commands.
			if (string.IsNullOrEmpty(str))
			{
				this.output.WriteLine("\t" + comment);
				return;
			}


			coms = str.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			sb = new StringBuilder();
			sb.Append("\t");
			sb.Append(coms[0]);
			// Padding after the mnemonic depends on its length so operands line up in one column:
			// "MOV A,B" becomes "\tMOV\t\t\tA,B" and "CALL X" becomes "\tCALL\t\tX".
			if (coms[0].Length < 4 && coms.Length > 1)
			{
				sb.Append("\t\t\t");
			}
			else if (coms[0].Length >= 4 && coms[0].Length < 8 && coms.Length > 1)
			{
				sb.Append("\t\t");
			}
			else if (coms[0].Length >= 8 && coms.Length > 1)
			{
				sb.Append("\t");
			}
			// Words after the mnemonic are joined with tabs; the last one gets no trailing tab so
			// the line does not end in whitespace.
			for (int a = 1; a < coms.Length; a++)
			{
				if (a == coms.Length - 1)
				{
					sb.Append(coms[a]);
				}
				else
				{
					sb.Append(coms[a] + "\t");
				}
			}
			if (!string.IsNullOrEmpty(comment))
			{
				sb.Append("\t" + comment);
			}

			this.output.WriteLine(sb.ToString());
		}

		/// <summary>
		/// Text with no ';' is written trimmed and without indentation, so directives such as
		/// #include start at the first column.
		/// </summary>
		public void outputTextRaw(string t)
		{
			string str = t.Trim();

			if (str.LastIndexOf(';') == -1)
			{
				this.output.WriteLine(str);
				output.Flush();
				return;
			}
			string[] ss = str.Split(';');
			StringBuilder sb = new StringBuilder();
			sb.Append("\t");
			sb.Append(ss[0].Trim());
			sb.Append("\t; ");
			sb.Append(ss[1].Trim());
			for (int a = 2; a < ss.Length; a++)
			{
				sb.Append(ss[a]);
			}
			this.output.WriteLine(sb.ToString());
		}

		//コメント出力としてよしなに。
		public void outputNonIndent(string t)
		{
			// Used for comment lines; a line with no ';' keeps its first-column position and only
			// its inner whitespace runs are turned into tabs.
			string str = t.Trim();
			if (str.LastIndexOf(';') == -1)
			{
				this.output.WriteLine(stripSpace.Replace(str, "\t"));
				return;
			}
			// Lines that start with "list" and contain a ';' are written trimmed but otherwise
			// unchanged.
			if (str.Trim().StartsWith("list"))
			{
				this.output.WriteLine(str.Trim());
				return;
			}

			string[] ss = str.Split(';');
			StringBuilder sb = new StringBuilder();
			// When there is no code before the ';', the comment starts at the first column with no
			// leading tab.
			if (!string.IsNullOrEmpty(ss[0].Trim()))
			{
				sb.Append(stripSpace.Replace(ss[0].Trim(), "\t"));
				sb.Append("\t; ");
			}
			else
			{
				sb.Append("; ");
			}
			sb.Append(ss[1].Trim());
			for (int a = 2; a < ss.Length; a++)
			{
				sb.Append(ss[a]);
			}
			this.output.WriteLine(sb.ToString());
		}

		string convertNumber(int i)
		{
			return "0x" + i.ToString("X");
		}

		int convertPort(MicronPort p)
		{
			switch (p)
			{
				case MicronPort.P0:
					return 0;
				case MicronPort.P1:
					return 1;
				case MicronPort.P2:
					return 2;
				case MicronPort.P3:
					return 3;
				case MicronPort.P4:
					return 4;
				case MicronPort.P5:
					return 5;
				default:
					return 6;
			}
		}


		/// <summary>
		/// Each value gets a leading comma and the first one is removed at the end: ("A", 16)
		/// becomes "A,0x10". Strings and other objects are upper-cased.
		/// </summary>
		string convertParams(params object[] param)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < param.Length; i++)
			{
				if (param[i] is string)
				{
					sb.Append("," + ((string)param[i]).ToUpperInvariant());
				}
				else if (param[i] is int)
				{
					// Ints are written in upper-case hex with a 0x prefix; a negative int shows
					// its 32-bit two's-complement form, so -1 becomes 0xFFFFFFFF.
					sb.Append(",0x" + ((int)param[i]).ToString("X"));
				}
				else
				{
					sb.Append("," + param[i].ToString().ToUpperInvariant());
				}
			}
			return sb.ToString().Substring(1);
		}

	}
}
