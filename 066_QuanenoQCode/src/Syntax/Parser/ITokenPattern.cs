using Antlr4.Runtime;
using Quaneno.QCode.Common;

namespace Quaneno.QCode.Syntax.Parser {
    /// <summary>
    /// Tests whether a single ANTLR token fits this pattern.
    /// </summary>
    interface ITokenPattern {
        bool IsMatch(IToken token);
    }
}
