/*
 * Keyword checker for I/O sections, unchanged from IoSectionKeywordChecker; chosen for M47 bodies.
 */
using Quaneno.QCode.Compiler.IntelliSense.Keywords;

namespace Quaneno.QCode.Compiler.NY45.IntelliSense.Keywords
{
	class NY5IoSectionKeywordChecker : IoSectionKeywordChecker
	{ }
}
