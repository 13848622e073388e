/*
 * Buffers output lines in memory while keeping a 1-based line counter, and returns the accumulated
 * text as a UTF-8 stream.
 */
using System.IO;
using System.Text;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.Preprocessor
{
	class BufferTextOutput : ITextOutput
	{
		StringBuilder builder = new StringBuilder();

		public int CurrentLine { get; set; } = 1;

		public void BlankLine()
		{
			this.builder.AppendLine();
			this.CurrentLine++;
		}

		public MemoryStream CreateStream()
		{
			// Returns everything written so far; Encoding.UTF8.GetBytes writes no byte-order mark.
			return new MemoryStream(Encoding.UTF8.GetBytes(builder.ToString()));
		}

		public void WriteLine(string text)
		{
			this.builder.AppendLine(text);
			this.CurrentLine++;
		}
	}
}
