/*
 * Receives output text, optionally tagged with a source location that defaults to null.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler {
	internal interface ICodeOutput {
		void Output (string text, ITextLocation location = null);
	}
}
