/*
 * Sentence path with flags for use from the foreground and the two backgrounds; it keeps the
 * inherited validation.
 */
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
	/// <summary>
	/// QCode sentence
	/// </summary>
	internal class QCodeSentence : NY9TQCodePath
	{
		public bool UsedInFg { get; set; }
		public bool UsedInBg1 { get; set; }
		public bool UsedInBg2 { get; set; }
	}
}
