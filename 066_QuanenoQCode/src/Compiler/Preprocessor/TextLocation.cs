/*
 * Describes a location that covers one whole line: the start and end lines are equal, both columns
 * are 1, and the file name is empty.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Preprocessor
{
	class TextLocation : ITextLocation
	{
		public TextLocation(int line)
		{
			this.StartLine = line;
			this.EndLine = line;
		}

		public int EndCol
		{
			get
			{
				return 1;
			}
		}

		public int EndLine { get; }

		public string File
		{
			get
			{
				return "";
			}
		}

		public int StartCol
		{
			get
			{
				return 1;
			}
		}

		public int StartLine { get; }
	}
}
